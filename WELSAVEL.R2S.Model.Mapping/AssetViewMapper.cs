/*
 * Builds a new AssetView from its DTO, copying the default angles, field of view, tilt, zoom
 * percentage and position unchanged. Angles stay in radians as the DTO gives them.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class AssetViewMapper
{
    public AssetView ToModelItem(AssetViewDto dto)
    {
        return new AssetView
        {
            AssetViewId = dto.AssetViewId,
            ResourceId = dto.ResourceId,
            DefaultAngleRadians = dto.DefaultAngleRadians,
            ReferenceAngleRadians = dto.ReferenceAngleRadians,
            DefaultFovRadians = dto.DefaultFovRadians,
            DefaultTiltRadians = dto.DefaultTiltRadians,
            DefaultZoomPercent = dto.DefaultZoomPercent,
            DefaultPositionX = dto.DefaultPositionX,
            DefaultPositionY = dto.DefaultPositionY,
        };
    }
}
