/*
 * Converts between the project edit model and its load and save DTOs, and maps cover images and
 * project group lookups. Both directions of the project copy the same eleven fields, so a field
 * added to one side must be added to the other to survive a load and save.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps the project administration models: a project for editing, its cover image and the project groups.
/// </summary>
public class ProjectAdminMapper
{
    /// <summary>
    /// The group ids come from the caller, not from the model, and are placed beside the basic info
    /// in the save request.
    /// </summary>
    public ProjectEditSaveDto ToSaveDto(ProjectEditModel model, IList<ProjectGroupId> projectGroupIds)
    {
        return new ProjectEditSaveDto
        {
            Project = new ProjectEditBasicInfoDto
            {
                ProjectId = model.ProjectId,
                ResourceId = model.ResourceId,
                Title = model.Title,
                Region = model.Region,
                DeliveryDate = model.DeliveryDate,
                UrlSlug = model.UrlSlug,
                IsLegacyProject = model.IsLegacyProject,
                ArchiveVolumeSize = model.ArchiveVolumeSize,
                DefaultDisplayMeasurementUnit = model.DefaultDisplayMeasurementUnit,
                DefaultHotspotRange = model.DefaultHotspotRange,
                RowVersion = model.RowVersion,
            },
            ProjectGroupIds = projectGroupIds,
        };
    }

    /// <summary>
    /// Copies the four image fields into a new DTO; the model must not be null, unlike the load
    /// direction, which accepts a null DTO.
    /// </summary>
    public ProjectCoverImageDto ToSaveDto(ProjectCoverImage model)
    {
        return new ProjectCoverImageDto
        {
            ProjectId = model.ProjectId,
            UrlSlug = model.UrlSlug,
            Data = model.Data,
            FileExtension = model.FileExtension,
        };
    }

    /// <summary>
    /// Reads only the Project part of the loaded DTO, so dto.Project must not be null.
    /// </summary>
    public ProjectEditModel ToModelItem(ProjectEditDto dto)
    {
        ProjectEditBasicInfoDto project = dto.Project;
        return new ProjectEditModel
        {
            ProjectId = project.ProjectId,
            ResourceId = project.ResourceId,
            Title = project.Title,
            Region = project.Region,
            DeliveryDate = project.DeliveryDate,
            UrlSlug = project.UrlSlug,
            IsLegacyProject = project.IsLegacyProject,
            ArchiveVolumeSize = project.ArchiveVolumeSize,
            DefaultDisplayMeasurementUnit = project.DefaultDisplayMeasurementUnit,
            DefaultHotspotRange = project.DefaultHotspotRange,
            RowVersion = project.RowVersion,
        };
    }

    public ProjectCoverImage ToModelItem(ProjectCoverImageDto dto)
    {
        // Delegates to a new ProjectCoverImageMapper, so a null DTO gives a null image rather than
        // an exception.
        return new ProjectCoverImageMapper().ToModelItem(dto);
    }

    /// <summary>
    /// Projects each lookup into a new list in the same order; an empty input gives an empty list.
    /// </summary>
    public IList<ProjectGroupLookupModel> ToProjectGroupModelItems(IList<ProjectGroupLookupDto> dtos)
    {
        return dtos
            .Select(dto => new ProjectGroupLookupModel
            {
                ProjectGroupId = dto.ProjectGroupId,
                Name = dto.Name,
                IsEnabled = dto.IsEnabled,
            })
            .ToList();
    }
}
