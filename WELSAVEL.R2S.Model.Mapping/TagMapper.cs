/*
 * Converts datatags between model and DTO, with the project id given at construction filling in
 * for a tag that has none. Saving sends the tag's own fields and at most its parent's id and name;
 * loading also takes the grandparent, a great grandparent flag, integer copies of the ids and the
 * child list, mapped through ToTagChild.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps datatags of a project, with their hierarchy (parent, grandparent and children).
/// </summary>
public class TagMapper
{
    /// <summary>
    /// Used in both directions whenever the tag or DTO has no project id.
    /// </summary>
    private readonly ProjectId projectId;

    public TagMapper(ProjectId projectId)
    {
        this.projectId = projectId;
    }

    public TagDto ToDto(Tag tag)
    {
        // A position is wrapped in a new Vector3Dto only when it has a value, and a parent becomes
        // a name-only DTO; children and the grandparent are not sent.
        return new TagDto
        {
            TagId = tag.TagId,
            TagDatasetId = tag.TagDatasetId,
            ResourceId = tag.ResourceId,
            ProjectId = tag.ProjectId ?? projectId,
            Name = tag.Name,
            Description = tag.Description,
            BadgeColour = tag.BadgeColour,
            BadgeText = tag.BadgeText,
            IsArchived = tag.IsArchived,
            RowVersion = tag.RowVersion,
            Position = tag.Position.HasValue ? new Vector3Dto(tag.Position.Value) : null,
            SpatialCoordinateSource = tag.SpatialCoordinateSource,
            CreatedUtc = tag.CreatedUtc,
            LastUpdatedUtc = tag.LastUpdatedUtc,
            Url = tag.Url,
            ParentTag = tag.ParentTag == null ? null : new TagNameDto { TagId = tag.ParentTag.TagId, Name = tag.ParentTag.Name },
        };
    }

    public void CopyToModelItem(TagDto dto, Tag tag)
    {
        tag.TagId = dto.TagId;
        // The raw integer values are kept beside the typed ids and are null when the id is null.
        tag.TagIntId = dto.TagId?.Value;
        tag.TagDatasetId = dto.TagDatasetId;
        tag.TagDatsetIntId = dto.TagDatasetId?.Value;
        tag.ResourceId = dto.ResourceId;
        tag.ProjectId = dto.ProjectId ?? projectId;
        tag.Name = dto.Name;
        tag.Description = dto.Description;
        tag.BadgeColour = dto.BadgeColour;
        tag.BadgeText = dto.BadgeText;
        tag.IsArchived = dto.IsArchived;
        tag.RowVersion = dto.RowVersion;
        tag.Position = dto.Position?.ToVector3D();
        tag.SpatialCoordinateSource = dto.SpatialCoordinateSource;
        tag.CreatedUtc = dto.CreatedUtc;
        tag.LastUpdatedUtc = dto.LastUpdatedUtc;
        tag.Url = dto.Url;
        // Parent and grandparent become new name-only objects; null stays null.
        tag.ParentTag = dto.ParentTag == null ? null : new TagName { TagId = dto.ParentTag.TagId, Name = dto.ParentTag.Name };
        tag.GrandparentTag = dto.GrandparentTag == null ? null : new TagName { TagId = dto.GrandparentTag.TagId, Name = dto.GrandparentTag.Name };
        tag.HasGreatGrandparent = dto.HasGreatGrandparent;
        // A missing child list becomes an empty list, so Children is non-null after a copy.
        tag.Children = dto.Children?.Select(ToTagChild).ToList() ?? new List<TagChild>();
        tag.HasAttachment = dto.HasAttachment;
    }

    /// <summary>
    /// Maps one child entry, used for each child in CopyToModelItem, copying ten fields as they
    /// are.
    /// </summary>
    public TagChild ToTagChild(TagChildDto dto)
    {
        return new TagChild
        {
            ParentTagId = dto.ParentTagId,
            TagId = dto.TagId,
            TagDatasetId = dto.TagDatasetId,
            Name = dto.Name,
            Description = dto.Description,
            BadgeColour = dto.BadgeColour,
            BadgeText = dto.BadgeText,
            ChildCount = dto.ChildCount,
            TaskCount = dto.TaskCount,
            HasAttachment = dto.HasAttachment,
        };
    }
}
