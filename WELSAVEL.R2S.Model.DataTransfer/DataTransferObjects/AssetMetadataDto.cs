/*
 * Carries one named metadata entry for an asset, with a separate nullable slot per value kind
 * (text, integer, boolean, decimal, date, URL link and title) plus a ValueType tag. Members with
 * default values are omitted when serialized.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Codify.Common.Results;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetMetadataDto
{
    [DataMember(EmitDefaultValue = false)]
    public AssetMetadataId? AssetMetadataId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    [MustBeSelected]
    public AssetId? AssetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Guid? ResourceId { get; set; }

    /// <summary>
    /// Name is capped at 250 characters and may not be empty or whitespace only.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    [MaxLength(250)]
    [CannotBeEmptyOrWhiteSpace]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string StringValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int? IntegerValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool? BooleanValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? DecimalValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? DateTimeValue { get; set; }

    /// <summary>
    /// Serialized as the enum itself, not as a name string; with EmitDefaultValue false, its
    /// default member is omitted from the output.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MetadataType ValueType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string StringType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string UrlLinkValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string UrlTitleValue { get; set; }
}
