/*
 * Supplies the rows for the server-side user search page. It calls the user admin service's Search
 * with a new, empty request and returns the Items of the response.
 */
using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

public partial class UserSearchPageViewModel(IStringLocalizer<Localisation.ApplicationClientStrings> loc) : ServerSearchPageViewModelBase<UserSearchResponseItem, UserOverviewViewModel>
{
    private readonly ServiceCaller<IUserAdminService> userAdminServiceProxy;

    /// <summary>
    /// No search criteria are set on the request.
    /// </summary>
    private async Task<IList<UserSearchResponseItem>> GetRequestedItemsAsync()
    => (await userAdminServiceProxy.CallAsync(service => service.Search(new UserSearchRequest()))).Items;

}
