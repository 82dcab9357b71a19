/*
 * Sets up the failed login history search with its service proxy and an empty row list, so the
 * page has rows to bind before any search, and refreshes the title.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;

public partial class UserFailedLoginHistorySearchViewModel
{
    public UserFailedLoginHistorySearchViewModel(ServiceCaller<IUserFailedLoginHistoryService> userFailedLoginHistoryService)
    {
        this.userFailedLoginHistoryService = userFailedLoginHistoryService;
        Items = new List<UserFailedLoginHistoryRowViewModel>();

        RefreshPageTitle();
    }

    /// <inheritdoc />
    protected override string GetPageTitle() => ApplicationClientStrings.FailedLoginHistory;
}
