using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;

/// <summary>
/// Maps failed login records to the rows of the failed login history page.
/// </summary>
public class UserFailedLoginHistoryModelDtoMapper
{
    /// <summary>
    /// One shared instance. The class has no fields, so every caller can reuse it.
    /// </summary>
    private static readonly UserFailedLoginHistoryModelDtoMapper Instance = new();

    public static UserFailedLoginHistoryModelDtoMapper GetInstance() => Instance;

    /// <summary>
    /// Each call wraps the given record in a new row; the record itself is kept, not copied.
    /// </summary>
    public UserFailedLoginHistoryRowViewModel MapFromDto(UserFailedLoginHistoryDto dto) => new(dto);
}
