/*
 * Two interfaces describe what a chip shows. One is for an asset chip, with its annotation, survey
 * date and pan, tilt or world position. The other is for a markup polygon chip, with its points,
 * line colour, visibility and links to a tag and a parent asset. The asset chip's default Assets
 * member turns its optional id into an array of one element, or an empty array when the id is
 * null.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;


namespace WELSAVEL.R2S.Model.Assets;

public interface IAssetChipModel
{
    AssetId? AssetId { get; set; }
    string Name { get; set; }
    int? AnnotationId { get; set; }
    string AnnotationType { get; set; }
    AssetType? AssetType { get; set; }
    Guid ProjectResourceId { get; set; }
    DateTime? SurveyDate { get; set; }
    double? Pan { get; set; }
    double? Tilt { get; set; }
    WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; set; }

    /// <summary>
    /// The assets the chip stands for.
    /// </summary>
    AssetId[] Assets => AssetId is { } assetId ? [assetId] : [];
}

public interface IMarkupPolygonChipModel
{
    string Name { get; set; }
    string Description { get; set; }
    bool IsPublic { get; set; }
    int? LineColour { get; set; }
    MarkupPolygonId? MarkupPolygonId { get; set; }
    TagId? AssociatedTagId { get; set; }
    AssetId? ParentAssetId { get; set; }
    IList<MarkupPolygonPoint> PolygonPoints { get; set; }
}
