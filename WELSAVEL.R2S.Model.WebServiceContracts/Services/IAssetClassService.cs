/*
 * Service contract returning, for a project, asset class DTOs and, through GetAllActive, asset
 * class dataset DTOs.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IAssetClassService
{
    Task<IList<AssetClassDto>> GetAssetClasses(ProjectId projectId);

    Task<IList<AssetClassDatasetDto>> GetAllActive(ProjectId projectId);
}
