/*
 * Converts tag datasets between model and DTO, with the injected project context given to new
 * datasets and used as a fallback project id. ToModelItem creates a dataset and fills it through
 * CopyToModelItem, so both load paths share one field list; a lighter overload maps a dataset name
 * entry, and ToDto writes the fields back.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Mapping;

public class TagDatasetMapper
{
    /// <summary>
    /// Given to the TagDataset that ToModelItem creates, and read for its ProjectId when a dataset
    /// being saved has none.
    /// </summary>
    private readonly IProjectContext context;

    public TagDatasetMapper(IProjectContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Overwrites the fields of an existing dataset and leaves its context as it was constructed.
    /// </summary>
    public void CopyToModelItem(TagDatasetDto dto, TagDataset tagDataset)
    {
        tagDataset.TagDatasetId = dto.TagDatasetId;
        tagDataset.ResourceId = dto.ResourceId;
        tagDataset.ProjectId = dto.ProjectId;
        tagDataset.Name = dto.Name;
        tagDataset.Description = dto.Description;
        tagDataset.IsActive = dto.IsActive;
        tagDataset.IsHierarchical = dto.IsHierarchical;
        tagDataset.IsShownDefault = dto.IsShownDefault;
        tagDataset.CanAddTags = dto.CanAddTags;
        tagDataset.FillColour = dto.FillColour;
        tagDataset.HoverColour = dto.HoverColour;
        tagDataset.SelectedColour = dto.SelectedColour;
        tagDataset.Icon = dto.Icon;
        tagDataset.DatasetType = dto.DatasetType;
        tagDataset.RowVersion = dto.RowVersion;
    }

    public TagDataset ToModelItem(TagDatasetDto dto)
    {
        var tagDataset = new TagDataset(context);
        CopyToModelItem(dto, tagDataset);
        return tagDataset;
    }

    /// <summary>
    /// Builds the name entry without any context; the DTO carries only id, name, type and default
    /// visibility.
    /// </summary>
    public TagDatasetName ToModelItem(TagDatasetDatasetDto dto)
    {
        return new TagDatasetName
        {
            TagDatasetId = dto.TagDatasetId,
            Name = dto.Name,
            DatasetType = dto.DatasetType,
            IsShownByDefault = dto.IsShownByDefault,
        };
    }

    public TagDatasetDto ToDto(TagDataset tagDataset)
    {
        // A dataset with no project id is saved under the project the context holds at call time.
        return new TagDatasetDto
        {
            TagDatasetId = tagDataset.TagDatasetId,
            ResourceId = tagDataset.ResourceId,
            ProjectId = tagDataset.ProjectId ?? context.ProjectId,
            Name = tagDataset.Name,
            Description = tagDataset.Description,
            IsActive = tagDataset.IsActive,
            IsHierarchical = tagDataset.IsHierarchical,
            IsShownDefault = tagDataset.IsShownDefault,
            CanAddTags = tagDataset.CanAddTags,
            FillColour = tagDataset.FillColour,
            HoverColour = tagDataset.HoverColour,
            SelectedColour = tagDataset.SelectedColour,
            Icon = tagDataset.Icon,
            RowVersion = tagDataset.RowVersion,
            DatasetType = tagDataset.DatasetType,
        };
    }
}
