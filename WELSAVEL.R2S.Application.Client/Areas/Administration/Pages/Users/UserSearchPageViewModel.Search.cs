/*
 * Completes the user search page: the constructor adds the admin service proxy on top of the
 * localizer-only constructor, results come from GetRequestedItemsAsync, and each result becomes an
 * overview row.
 */
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

public partial class UserSearchPageViewModel
{
    public UserSearchPageViewModel(IStringLocalizer<Localisation.ApplicationClientStrings> loc, ServiceCaller<IUserAdminService> userAdminServiceProxy)
        : this(loc)
    {
        this.userAdminServiceProxy = userAdminServiceProxy;
    }

    protected override Task<IList<UserSearchResponseItem>> GetDtosFromServerAsync() => GetRequestedItemsAsync();

    protected override UserOverviewViewModel AsViewModel(UserSearchResponseItem dto) => new(dto);

    /// <summary>
    /// The title is looked up by resource key through the injected localizer rather than read from
    /// the static strings.
    /// </summary>
    protected override string GetPageTitle() => loc[nameof(Localisation.ApplicationClientStrings.Users)];
}
