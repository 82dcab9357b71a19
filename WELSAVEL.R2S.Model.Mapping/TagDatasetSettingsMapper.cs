/*
 * Copies tag dataset settings, a set of flags with ids and a row version, from a DTO onto an
 * existing model and back into a new DTO. The same fourteen fields are mapped in both directions;
 * only the project id is treated differently.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Mapping;

public class TagDatasetSettingsMapper
{
    public void CopyToModelItem(TagDatasetSettingsDto dto, TagDatasetSettings settings)
    {
        settings.TagDatasetId = dto.TagDatasetId;
        settings.ProjectId = dto.ProjectId;
        settings.IsActive = dto.IsActive;
        settings.IsHierarchical = dto.IsHierarchical;
        settings.CanManageAttachments = dto.CanManageAttachments;
        settings.IsShownDefault = dto.IsShownDefault;
        settings.CanAddTags = dto.CanAddTags;
        settings.CanEditTags = dto.CanEditTags;
        settings.CanEditNameAndDescription = dto.CanEditNameAndDescription;
        settings.CanEditPositionCoordinates = dto.CanEditPositionCoordinates;
        settings.CanEditLabels = dto.CanEditLabels;
        settings.CanEditMetadata = dto.CanEditMetadata;
        settings.CanEditLinks = dto.CanEditLinks;
        settings.RowVersion = dto.RowVersion;
    }

    public TagDatasetSettingsDto ToDto(TagDatasetSettings settings)
    {
        return new TagDatasetSettingsDto
        {
            TagDatasetId = settings.TagDatasetId,
            ProjectId = settings.ProjectId ?? default,
            IsActive = settings.IsActive,
            IsHierarchical = settings.IsHierarchical,
            CanManageAttachments = settings.CanManageAttachments,
            IsShownDefault = settings.IsShownDefault,
            CanAddTags = settings.CanAddTags,
            CanEditTags = settings.CanEditTags,
            CanEditNameAndDescription = settings.CanEditNameAndDescription,
            CanEditPositionCoordinates = settings.CanEditPositionCoordinates,
            CanEditLabels = settings.CanEditLabels,
            CanEditMetadata = settings.CanEditMetadata,
            CanEditLinks = settings.CanEditLinks,
            RowVersion = settings.RowVersion,
        };
    }
}
