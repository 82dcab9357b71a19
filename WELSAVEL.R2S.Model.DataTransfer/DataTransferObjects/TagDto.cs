/*
 * Describes a tag for data-contract serialization: ids for the tag, its dataset, project and
 * resource, display fields, position, timestamps and a summary of its hierarchy. Every member
 * skips its default value, so nulls and false flags are left out of the output and read back as
 * those same defaults. Validation exists only as attributes for other code to apply.
 */
using System;
using System.Runtime.Serialization;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagId? TagId { get; set; }

    /// <summary>
    /// The Description attribute gives this field the label "Tag Dataset", alongside the selection
    /// rule.
    /// </summary>
    [Codify.Common.Validation.MustBeSelected]
    [System.ComponentModel.Description("Tag Dataset")]
    [DataMember(EmitDefaultValue = false)]
    public TagDatasetId? TagDatasetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Guid? ResourceId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    [MaxLength(250), CannotBeEmptyOrWhiteSpace]
    public string Name { get; set; } = null!;

    [DataMember(EmitDefaultValue = false)]
    public string? Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int? BadgeColour { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? BadgeText { get; set; }

    /// <summary>
    /// False is the default, so an unarchived tag is serialized with no IsArchived entry at all.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public bool IsArchived { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public byte[]? RowVersion { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Vector3Dto? Position { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? SpatialCoordinateSource { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? CreatedUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? LastUpdatedUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Url { get; set; }

    /// <summary>
    /// Ancestors travel as TagNameDto, carrying only id and name. No level above the grandparent is
    /// included, and HasGreatGrandparent is the only sign of a deeper level.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public TagNameDto? ParentTag { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagNameDto? GrandparentTag { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool HasGreatGrandparent { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public System.Collections.Generic.IList<TagChildDto>? Children { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public System.Collections.Generic.IList<TagAnnotationsDto>? Annotations { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool HasAttachment { get; set; }
}
