/*
 * Service contract that returns the metadata DTOs of one asset, scoped by project id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IAssetMetadataService
{
    Task<IList<AssetMetadataDto>> GetAssetMetadata(ProjectId projectId, AssetId assetId);
}
