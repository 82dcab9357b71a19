using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IRoleAdminService
{
    Task<IList<RoleDto>> GetAllRoles();

    /// <summary>
    /// Gets the roles that may be given to users who join without an invitation.
    /// </summary>
    Task<IList<RoleDto>> GetAllMembershipRoles();

    Task<RoleDto> GetRole(RoleId roleId);

    Task<RoleDto> CreateRole(RoleDto role);

    Task<RoleDto> SaveRole(RoleDto role);

    Task DeleteRole(RoleId roleId);
}
