using WELSAVEL.R2S.Application.DataTransfer.Users;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

public partial class UserOverviewViewModel
{
    /// <summary>
    /// Creates the row view model from a user found by the search.
    /// </summary>
    public UserOverviewViewModel(UserSearchResponseItem dto)
    {
        // Every property of the row is read from this search result.
        this.dto = dto;
    }
}
