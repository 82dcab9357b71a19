/*
 * Service contract that returns project group lookup DTOs and takes no arguments.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IProjectGroupService
{
    Task<IList<ProjectGroupLookupDto>> GetAllProjectGroups();
}
