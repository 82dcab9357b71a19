/*
 * Creates one hotspot model per DTO, each bound to the project context given at construction.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

public class HotspotMapper
{
    private readonly IProjectContext context;

    public HotspotMapper(IProjectContext context)
    {
        this.context = context;
    }

    public Hotspot ToModelItem(HotspotDto dto)
    {
        // Id uses the hotspot ID when present and otherwise the target asset's ID; for example,
        // HotspotId null and AssociatedAssetId 7 give Id 7.
        return new Hotspot(context)
        {
            Id = dto.HotspotId is { } hotspotId ? hotspotId : dto.AssociatedAssetId,
            HotspotId = dto.HotspotId,
            ParentAssetId = dto.ParentAssetId,
            TargetAssetId = dto.AssociatedAssetId,
            TargetAssetClassId = dto.AssociatedAssetClassId,
            TargetAssetType = dto.AssociatedAssetType,
            XOrPan = dto.XOrPan,
            YOrTilt = dto.YOrTilt,
            Position = dto.Position?.ToVector3D(),
            DateTime = dto.DateTime,
            SurveyId = dto.SurveyId,
        };
    }
}
