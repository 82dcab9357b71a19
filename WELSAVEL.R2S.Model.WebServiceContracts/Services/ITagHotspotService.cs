using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagHotspotService
{
    Task<TagHotspotDto> CreateTagHotspot(TagHotspotDto tagHotspot);

    Task<TagHotspotDto> MoveTagHotspot(TagHotspotDto tagHotspot);

    Task DeleteTagHotspot(ProjectId projectId, TagHotspotId tagHotspotId);

    /// <summary>
    /// Deletes the hotspots of the tag on assets that have a position.
    /// </summary>
    Task DeleteHotspotsOnPositionedAssets(ProjectId projectId, TagId tagId);
}
