/*
 * Three ways to ask whether a permission is held: two synchronous checks and one returning a task.
 */
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public interface IPermissionChecker
{
    bool HasPermission(Permission permission);

    bool Has(Permission permission);

    Task<bool> UserHasPermission(Permission permission);
}
