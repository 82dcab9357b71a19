/*
 * Converts metadata filter presets between transfer object and model in both directions, copying
 * fields by name and handing each filter to a private MetadataFilterMapper. CopyToModelItem fills
 * a preset the caller already holds, while ToDto builds a new transfer object.
 */
using System.Linq;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class MetadataFilterPresetMapper
{
    private readonly MetadataFilterMapper filterMapper = new MetadataFilterMapper();

    public void CopyToModelItem(MetadataFilterPresetDto dto, MetadataFilterPreset preset)
    {
        preset.MetadataFilterPresetId = dto.MetadataFilterPresetId;
        preset.Name = dto.Name;
        preset.Description = dto.Description;
        preset.CreatedByUserId = dto.CreatedByUserId;
        preset.ProjectId = dto.ProjectId;
        // A null list from the DTO becomes an empty list, so both collections on the preset are
        // non-null after a copy; null entries in the filter list are dropped before mapping.
        preset.TagDatasetIds = dto.TagDatasetIds?.ToList() ?? [];
        preset.MetadataFilters = dto.MetadataFilters?.Where(filter => filter != null).Select(filterMapper.ToModelItem).ToList() ?? [];
        preset.WithPosition = dto.WithPosition;
        preset.ResourceId = dto.ResourceId;
    }

    public MetadataFilterPresetDto ToDto(MetadataFilterPreset preset)
    {
        // Unlike the copy above, null lists stay null here, and filters are mapped without
        // skipping null entries.
        return new MetadataFilterPresetDto
        {
            MetadataFilterPresetId = preset.MetadataFilterPresetId,
            Name = preset.Name,
            Description = preset.Description,
            CreatedByUserId = preset.CreatedByUserId,
            ProjectId = preset.ProjectId,
            TagDatasetIds = preset.TagDatasetIds?.ToList(),
            MetadataFilters = preset.MetadataFilters?.Select(filterMapper.ToDto).ToList(),
            WithPosition = preset.WithPosition,
            ResourceId = preset.ResourceId,
        };
    }
}
