/*
 * Wraps one failed login record as a row of the failed login history grid.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;

public partial class UserFailedLoginHistoryRowViewModel {

    public UserFailedLoginHistoryRowViewModel(UserFailedLoginHistoryDto dto) {
        this.dto = dto;
    }
}
