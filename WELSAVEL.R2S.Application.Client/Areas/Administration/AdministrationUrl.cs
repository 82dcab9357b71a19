using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

/// <summary>
/// Addresses of the administration pages that other pages link to.
/// </summary>
public static class AdministrationUrl
{
    /// <summary>
    /// Gets the address of the page that edits the user; none when there is no user.
    /// </summary>
    public static string ViewUser(UserId? userId)
    {
        // A null id yields null rather than a path ending in an empty segment.
        return userId is null ? null : $"admin/users/{userId}";
    }
}
