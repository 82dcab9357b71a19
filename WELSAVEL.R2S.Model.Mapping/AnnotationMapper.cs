/*
 * Turns an annotation search result DTO into its search model by copying its fields across. One
 * model carries both a markup polygon ID and a measurement ID, along with the asset, the pan and
 * the tilt.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps the annotations (markups and measurements) found by a search.
/// </summary>
public class AnnotationMapper
{
    /// <summary>
    /// Builds a new model on each call and keeps no state, so calls do not depend on one another.
    /// </summary>
    public AnnotationSearchModel ToModelItem(AnnotationSearchDto dto)
    {
        return new AnnotationSearchModel
        {
            MarkupPolygonId = dto.MarkupPolygonId,
            MeasurementId = dto.MeasurementId,
            ResourceId = dto.ResourceId,
            Name = dto.Name,
            Description = dto.Description,
            MarkupType = dto.MarkupType,
            MeasurementType = dto.MeasurementType,
            CreatedByUserId = dto.CreatedByUserId,
            IsPublic = dto.IsPublic,
            IsLocked = dto.IsLocked,
            ParentAssetId = dto.AssetId,
            AssetType = dto.AssetType,
            AssetId = dto.AssetId,
            Pan = dto.Pan,
            Tilt = dto.Tilt,
        };
    }
}
