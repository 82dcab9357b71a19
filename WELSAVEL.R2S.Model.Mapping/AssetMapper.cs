/*
 * Copies assets between DTO and model in both directions. CopyToModelItem writes into an Asset the
 * caller already holds, while ToDto builds a new AssetDto each call.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class AssetMapper
{
    public void CopyToModelItem(AssetDto dto, Asset asset)
    {
        asset.AssetId = dto.AssetId;
        // AssetIntId is the numeric value of the ID, or null when the DTO has no ID.
        asset.AssetIntId = dto.AssetId?.Value;
        asset.ResourceId = dto.ResourceId;
        asset.AssetClassId = dto.AssetClassId;
        asset.Name = dto.Name;
        asset.Description = dto.Description;
        // Position converts between the DTO vector and the model vector; a missing position stays
        // null in both directions.
        asset.Position = dto.Position?.ToVector3D();
        asset.Date = dto.Date;
        asset.RowVersion = dto.RowVersion;
        asset.MeasurementScale2D = dto.MeasurementScale2D;
        asset.HeightOffset = dto.HeightOffset;
        asset.LastUpdatedUtc = dto.LastUpdatedUtc;
        asset.AssetType = dto.AssetType;
        asset.IsArchived = dto.IsArchived;
        asset.SurveyId = dto.SurveyId;
        asset.Tilt = dto.Tilt;
        asset.Pan = dto.Pan;
        asset.IsDefaultAsset = dto.IsDefaultAsset;
    }

    /// <summary>
    /// ProjectId is sent from the asset, although CopyToModelItem never sets it from a DTO.
    /// </summary>
    public AssetDto ToDto(Asset asset)
    {
        return new AssetDto
        {
            AssetId = asset.AssetId,
            ResourceId = asset.ResourceId,
            AssetClassId = asset.AssetClassId,
            Name = asset.Name,
            Description = asset.Description,
            Position = asset.Position.HasValue ? new Vector3Dto(asset.Position.Value) : null,
            Date = asset.Date,
            RowVersion = asset.RowVersion,
            ProjectId = asset.ProjectId,
            MeasurementScale2D = asset.MeasurementScale2D,
            HeightOffset = asset.HeightOffset,
            LastUpdatedUtc = asset.LastUpdatedUtc,
            AssetType = asset.AssetType,
            IsArchived = asset.IsArchived,
            SurveyId = asset.SurveyId,
            Tilt = asset.Tilt,
            Pan = asset.Pan,
            IsDefaultAsset = asset.IsDefaultAsset,
        };
    }
}
