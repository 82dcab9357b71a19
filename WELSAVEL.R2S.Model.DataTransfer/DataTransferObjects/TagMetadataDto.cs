/*
 * Carries one named metadata entry of a tag, with separate nullable slots for string, integer,
 * boolean, decimal, date-time and list values, plus a MetadataType naming the kind. Nothing here
 * ties the filled slot to ValueType or clears the other slots, so callers must keep them
 * consistent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagMetadataDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagMetadataId? TagMetadataId { get; set; }

    [MustBeSelected]
    [DataMember(EmitDefaultValue = false)]
    public TagId? TagId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagDatasetMetadataSchemaId? TagDatasetMetadataSchemaId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    [MaxLength(250), CannotBeEmptyOrWhiteSpace]
    public string Name { get; set; } = null!;

    [DataMember(EmitDefaultValue = false)]
    public string? StringValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int? IntegerValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool? BooleanValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? DecimalValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? DateTimeValue { get; set; }

    /// <summary>
    /// ValueType is a non-nullable enum that skips its default. It is therefore dropped from the
    /// output whenever it holds the enum's default member, and it reads back as that member.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MetadataType ValueType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? StringType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public IList<TagDatasetMetadataSchemaListOptionId>? ListValue { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? ListDisplayValues { get; set; }
}
