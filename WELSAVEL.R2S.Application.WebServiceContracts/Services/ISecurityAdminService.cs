using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface ISecurityAdminService
{
    Task<IList<SecurityDto>> GetAllSecurities();

    Task<SecurityDto> SaveAllowedDomains(SecurityDto security);

    Task<SecurityDto> SaveDefaultRole(SecurityDto security);

    /// <summary>
    /// Gets whether users may join without an invitation, with the default role.
    /// </summary>
    Task<bool> HasDefaultRole();
}
