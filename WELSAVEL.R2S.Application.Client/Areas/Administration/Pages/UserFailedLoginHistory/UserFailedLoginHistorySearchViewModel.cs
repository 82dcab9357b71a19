using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;

/// <summary>
/// Encapsulates the view-model data for the User Failed Login History search page.
/// </summary>
public partial class UserFailedLoginHistorySearchViewModel : PageViewModelBase
{
    #region Fields

    private readonly ServiceCaller<IUserFailedLoginHistoryService> userFailedLoginHistoryService;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets Items.
    /// </summary>
    public IList<UserFailedLoginHistoryRowViewModel> Items { get; set; } = null!;

    /// <summary>
    /// Gets or sets a value indicating the From Date.
    /// </summary>
    public DateTime FromDate { get; set; }

    /// <summary>
    /// Gets or sets a value indicating the To Date.
    /// </summary>
    public DateTime ToDate { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Searches the page's data.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public async Task SearchAsync()
    {
        // Sends the current FromDate and ToDate as they stand. The page sets both before its first
        // search.
        UserFailedLoginHistoryResponseDto userFailedLoginHistoryResponseDto = await userFailedLoginHistoryService.CallAsync(
            s => s.GetUserFailedLoginHistory(new UserFailedLoginHistoryQuery(this.FromDate, this.ToDate)));

        // Replaces Items with a new list rather than filling the old one. Anything still holding
        // the old list will not see the new rows. If the call throws, this line is never reached
        // and the old rows stay.
        this.Items = userFailedLoginHistoryResponseDto.UserFailedLoginHistories.Select(userFailedLoginHistoryDto => UserFailedLoginHistoryModelDtoMapper.GetInstance().MapFromDto(userFailedLoginHistoryDto)).ToList();
    }
    #endregion
}
