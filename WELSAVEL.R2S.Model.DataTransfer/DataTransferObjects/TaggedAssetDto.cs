/*
 * Describes an asset linked to a tag, with its identifiers, survey details, position, and pan and
 * tilt values. The AssetType enum is kept off the wire and exchanged as text through
 * AssetTypeString.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TaggedAssetDto
{
    /// <summary>
    /// ResourceId is a plain Guid, so Guid.Empty counts as its default and is omitted when
    /// serialized.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public Guid ResourceId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public AssetId? AssetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public AssetClassId? AssetClassId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public byte[]? RowVersion { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public SurveyId? SurveyId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? SurveyDate { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Vector3Dto? Position { get; set; }

    /// <summary>
    /// This property is serialized under the name AssetType and is always written, because it does
    /// not skip defaults. Reading it returns the enum member's name. Setting it parses the text
    /// with Enum.TryParse, so null or unrecognised text becomes default(AssetType) rather than
    /// throwing, and a numeric string is taken as that numeric value.
    /// </summary>
    [DataMember(Name = "AssetType")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string? AssetTypeString { get => AssetType.ToString(); set => AssetType = Enum.TryParse(value, out AssetType parsed) ? parsed : default; }

    [IgnoreDataMember]
    public AssetType AssetType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagHotspotId? TagHotspotId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TaggedAssetType TaggedAssetType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? Tilt { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? Pan { get; set; }
}
