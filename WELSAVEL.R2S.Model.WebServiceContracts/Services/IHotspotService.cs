/*
 * Contract for asynchronous hotspot lookups: each call takes a ProjectId and answers with a list
 * of HotspotDto, keyed either by an asset or by a Vector3D position.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IHotspotService
{
    Task<IList<HotspotDto>> Get2DHotspots(ProjectId projectId, AssetId assetId);

    Task<IList<HotspotDto>> Get3DHotspots(ProjectId projectId, AssetId assetId, double hotspotRadius);

    Task<IList<HotspotDto>> Get3DHostpotsForPosition(ProjectId projectId, Vector3D position, double hotspotRadius);
}
