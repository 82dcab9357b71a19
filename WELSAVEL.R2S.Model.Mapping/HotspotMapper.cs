using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class HotspotMapper
{
    public Hotspot ToModelItem(HotspotDto dto)
    {
        return new Hotspot
        {
            HotspotId = dto.HotspotId,
            ParentAssetId = dto.ParentAssetId,
            TargetAssetId = dto.AssociatedAssetId,
            TargetAssetClassId = dto.AssociatedAssetClassId,
            TargetAssetType = dto.AssociatedAssetType,
            XOrPan = dto.XOrPan,
            YOrTilt = dto.YOrTilt,
            DateTime = dto.DateTime,
            SurveyId = dto.SurveyId,
        };
    }
}
