/*
 * Members a project viewer card reads to show either a measurement or a markup annotation. Both
 * the id and type pairs are nullable, so one card type can carry either kind. ProjectId and
 * Position have only getters, so implementers may derive them.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Assets;
using System;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// Common interface for annotation cards (measurement or markup), for the project viewer UI.
/// </summary>
public interface IAnnotationCard
{
    MarkupPolygonId? MarkupPolygonId { get; set; }
    MeasurementId? MeasurementId { get; set; }
    Guid ResourceId { get; set; }
    ProjectId? ProjectId { get; }
    string Name { get; set; }
    string Description { get; set; }
    MarkupType? MarkupType { get; set; }
    MeasurementType? MeasurementType { get; set; }
    int? CreatedByUserId { get; set; }
    bool IsPublic { get; set; }
    bool IsLocked { get; set; }
    AssetType? AssetType { get; set; }
    AssetId? AssetId { get; set; }
    AssetId? ParentAssetId { get; set; }
    double? Pan { get; set; }
    double? Tilt { get; set; }
    WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; }
}
