/*
 * Data-contract shape of a child tag. Null members are left out when serialising; HasAttachment is
 * not nullable, so a value of false is left out too and reads back as false.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;

/// <summary>
/// A tag as listed under its parent in a tag dataset's hierarchy.
/// </summary>
[DataContract]
public class TagChildDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagId? ParentTagId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagId? TagId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagDatasetId? TagDatasetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int? BadgeColour { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? BadgeText { get; set; }

    /// <summary>
    /// The counts are nullable, so a count that was left out reads back as null rather than 0.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public int? ChildCount { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int? TaskCount { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool HasAttachment { get; set; }
}
