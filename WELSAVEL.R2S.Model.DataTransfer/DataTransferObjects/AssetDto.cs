/*
 * Carries one asset across a data contract, with its ids, position, dates, view angles and flags.
 * Most members omit default values when serialized, so false flags and null optionals are absent
 * from the output. AssetType crosses the wire only as its name, through AssetTypeString.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Codify.Common.Results;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetDto
{
    [DataMember(EmitDefaultValue = false)]
    public Guid ResourceId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public AssetId? AssetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public AssetClassId? AssetClassId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Vector3Dto Position { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? Date { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public byte[] RowVersion { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? MeasurementScale2D { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public float? HeightOffset { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? LastUpdatedUtc { get; set; }

    /// <summary>
    /// Serialized under the name AssetType as the enum member's name. The setter falls back to
    /// default(AssetType) instead of throwing when the text is null or not a known name, though
    /// Enum.TryParse also accepts numeric text such as "7" even when no member has that value. It
    /// is hidden from IntelliSense.
    /// </summary>
    [DataMember(Name = "AssetType")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string AssetTypeString { get => AssetType.ToString(); set => AssetType = Enum.TryParse(value, out AssetType parsed) ? parsed : default; }

    [IgnoreDataMember]
    public AssetType AssetType { get; set; }

    /// <summary>
    /// With EmitDefaultValue false, an unarchived asset (false) is not written at all, so readers
    /// must treat a missing value as false.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public bool IsArchived { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public SurveyId? SurveyId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? Tilt { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? Pan { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsDefaultAsset { get; set; }
}
