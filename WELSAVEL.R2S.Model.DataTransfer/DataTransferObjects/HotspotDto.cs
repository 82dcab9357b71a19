/*
 * Describes a hotspot as a data contract that links an optional parent asset to an associated
 * asset and its class and type. It is placed by X/pan and Y/tilt values and a 3D position, with an
 * optional time and survey.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class HotspotDto
{
    /// <summary>
    /// Every member drops out of the output when it holds its default value, so null ids,
    /// coordinates and times are not written.
    /// </summary>
    [DataMember(EmitDefaultValue = false)] public HotspotId? HotspotId { get; set; }
    [DataMember(EmitDefaultValue = false)] public AssetId? ParentAssetId { get; set; }
    /// <summary>
    /// Non-nullable ids and the type enum are also skipped when they equal their default, so an
    /// AssociatedAssetType of zero is not written either.
    /// </summary>
    [DataMember(EmitDefaultValue = false)] public AssetId AssociatedAssetId { get; set; }
    [DataMember(EmitDefaultValue = false)] public AssetClassId AssociatedAssetClassId { get; set; }
    [DataMember(EmitDefaultValue = false)] public AssetType AssociatedAssetType { get; set; }
    [DataMember(EmitDefaultValue = false)] public double? XOrPan { get; set; }
    [DataMember(EmitDefaultValue = false)] public double? YOrTilt { get; set; }
    [DataMember(EmitDefaultValue = false)] public Vector3Dto Position { get; set; }
    [DataMember(EmitDefaultValue = false)] public DateTime? DateTime { get; set; }
    [DataMember(EmitDefaultValue = false)] public SurveyId? SurveyId { get; set; }
}
