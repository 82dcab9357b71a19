/*
 * Converts tag hotspots, placed on a parent asset by X or pan and Y or tilt, to and from their
 * DTOs. Loading flattens the nested tag summary into the hotspot's own fields; saving rebuilds a
 * smaller tag DTO only when a tag id is set. The injected project context is given to each new
 * hotspot and fills in a missing project id on save.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps tag hotspots, each with the summary of its tag.
/// </summary>
public class TagHotspotMapper
{
    private readonly IProjectContext context;

    public TagHotspotMapper(IProjectContext context)
    {
        this.context = context;
    }

    public TagHotspot ToModelItem(TagHotspotDto dto)
    {
        return new TagHotspot(context)
        {
            ProjectId = dto.ProjectId,
            TagHotspotId = dto.TagHotspotId,
            ParentAssetId = dto.ParentAssetId,
            XOrPan = dto.XOrPan,
            YOrTilt = dto.YOrTilt,
            TagId = dto.Tag?.TagId,
            TagDatasetId = dto.Tag?.TagDatasetId,
            Name = dto.Tag?.Name,
            Description = dto.Tag?.Description,
            BadgeColour = dto.Tag?.BadgeColour,
            BadgeText = dto.Tag?.BadgeText,
        };
    }

    public TagHotspotDto ToDto(TagHotspot tagHotspot)
    {
        // Only the tag's id, dataset id, name and project id go back; the description and badge
        // fields loaded from it are not sent.
        return new TagHotspotDto
        {
            ProjectId = tagHotspot.ProjectId ?? context.ProjectId,
            TagHotspotId = tagHotspot.TagHotspotId,
            ParentAssetId = tagHotspot.ParentAssetId,
            XOrPan = tagHotspot.XOrPan,
            YOrTilt = tagHotspot.YOrTilt,
            Tag = tagHotspot.TagId.HasValue
                ? new TagDto { TagId = tagHotspot.TagId, TagDatasetId = tagHotspot.TagDatasetId, Name = tagHotspot.Name, ProjectId = tagHotspot.ProjectId ?? context.ProjectId }
                : null,
        };
    }
}
