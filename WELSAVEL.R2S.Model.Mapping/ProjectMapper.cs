/*
 * Copies a project DTO onto an existing Project, field by field, overwriting its identity, title,
 * archiving, unit and group values. The hotspot radii are the one exception: they are seeded from
 * the default range only while both are still zero, so radii the user has already set survive a
 * later copy.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class ProjectMapper
{
    public void CopyToModelItem(ProjectModelItemDto dto, Project project)
    {
        project.ProjectId = dto.ProjectId;
        project.ResourceId = dto.ResourceId;
        project.UrlSlug = dto.UrlSlug;
        project.DefaultAssetId = dto.DefaultAssetId;
        project.Title = dto.Title;
        project.IsLegacyProject = dto.IsLegacyProject;
        project.ArchiveVolumeSize = dto.ArchiveVolumeSize;
        project.IsArchivingEnabled = dto.IsArchivingEnabled;
        project.DefaultDisplayMeasurementUnit = dto.DefaultDisplayMeasurementUnit;
        project.ProjectGroup = dto.ProjectGroup;

        project.VisualSettings.DefaultHotspotRange = dto.DefaultHotspotRange;

        // The viewer shows the hotspots within the project's default range until the user picks another one.
        if (project.VisualSettings.AssetHotspotRadius == 0 && project.VisualSettings.TagHotspotRadius == 0)
        {
            project.VisualSettings.AssetHotspotRadius = dto.DefaultHotspotRange;
            project.VisualSettings.TagHotspotRadius = dto.DefaultHotspotRange;
        }
    }
}
