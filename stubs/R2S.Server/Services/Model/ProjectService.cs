// Stand-in for the R2S backend: projects, found by id or by the slug of their URL, with their cover image.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class ProjectService(ModelStore store, UserSession session) : IProjectService
{
    public Task<IList<ProjectOverviewDto>> GetProjectOverviews()
    {
        lock (store)
        {
            IList<ProjectOverviewDto> overviews = store.Projects
                .OrderBy(project => project.Project.Title, StringComparer.OrdinalIgnoreCase)
                .Select(project => new ProjectOverviewDto
                {
                    ProjectId = project.ProjectId,
                    ResourceId = project.ResourceId,
                    Title = project.Project.Title,
                    IsLegacyProject = project.Project.IsLegacyProject,
                    DateModified = project.ModifiedUtc,
                    ModifiedByUser = project.ModifiedByUser,
                    DefaultAssetId = project.DefaultAssetId,
                    UrlSlug = project.Project.UrlSlug,
                })
                .ToList();
            return Task.FromResult(overviews);
        }
    }

    public Task<ProjectModelItemDto> GetProject(ProjectId projectId)
    {
        lock (store)
        {
            return Task.FromResult(ToModelItem(store.GetProject(projectId)));
        }
    }

    public Task<ProjectModelItemDto> GetProjectFromUrl(UrlSlug urlSlug)
    {
        lock (store)
        {
            return Task.FromResult(ToModelItem(store.GetProject(urlSlug)));
        }
    }

    public Task<string> GetProjectTitle(ProjectId projectId)
    {
        lock (store)
        {
            return Task.FromResult(store.GetProject(projectId).Project.Title);
        }
    }

    public Task<string> GetProjectTitleFromUrl(UrlSlug urlSlug)
    {
        lock (store)
        {
            return Task.FromResult(store.GetProject(urlSlug).Project.Title);
        }
    }

    public Task<ProjectEditDto> GetProjectForEdit(ProjectId projectId)
    {
        lock (store)
        {
            return Task.FromResult(new ProjectEditDto { Project = ModelStore.Copy(store.GetProject(projectId).Project) });
        }
    }

    public Task<ProjectEditDto> GetProjectForEditFromUrl(UrlSlug urlSlug)
    {
        lock (store)
        {
            return Task.FromResult(new ProjectEditDto { Project = ModelStore.Copy(store.GetProject(urlSlug).Project) });
        }
    }

    public Task<ProjectEditDto> CreateProject(ProjectEditSaveDto project)
    {
        ProjectEditBasicInfoDto info = project.Project;
        Validate(info);
        lock (store)
        {
            info.UrlSlug = UniqueUrlSlug(info.UrlSlug ?? UrlSlug.FromString(info.Title), null);
            info.ProjectId = new ProjectId(store.NewId());
            info.ResourceId = Guid.NewGuid();
            info.RowVersion = store.NewRowVersion();
            store.Projects.Add(new ProjectRecord
            {
                Project = info,
                ProjectGroupIds = project.ProjectGroupIds?.ToList() ?? [],
                ModifiedUtc = DateTime.UtcNow,
                ModifiedByUser = session.User?.FullName,
            });
            return Task.FromResult(new ProjectEditDto { Project = ModelStore.Copy(info) });
        }
    }

    public Task<ProjectEditDto> EditProject(ProjectEditSaveDto project)
    {
        ProjectEditBasicInfoDto info = project.Project;
        Validate(info);
        lock (store)
        {
            ProjectRecord record = store.GetProject(info.ProjectId ?? ModelStore.NotFound<ProjectId>("project"));
            ModelStore.CheckRowVersion(record.Project.RowVersion, info.RowVersion, "project");
            info.UrlSlug = UniqueUrlSlug(info.UrlSlug ?? record.Project.UrlSlug, record);
            info.ResourceId = record.ResourceId;
            info.RowVersion = store.NewRowVersion();
            record.Project = info;
            if (project.ProjectGroupIds != null)
                record.ProjectGroupIds = project.ProjectGroupIds.ToList();
            record.ModifiedUtc = DateTime.UtcNow;
            record.ModifiedByUser = session.User?.FullName;
            return Task.FromResult(new ProjectEditDto { Project = ModelStore.Copy(info) });
        }
    }

    public Task DeleteProject(ProjectId projectId)
    {
        lock (store)
        {
            ProjectRecord project = store.GetProject(projectId);
            HashSet<TagId> tagIds = store.Tags.Where(tag => tag.ProjectId == projectId).Select(tag => tag.TagId).ToHashSet();
            store.Projects.Remove(project);
            store.Assets.RemoveAll(asset => asset.ProjectId == projectId);
            store.AssetClasses.RemoveAll(assetClass => assetClass.ProjectId == projectId);
            store.StructureFolders.RemoveAll(folder => folder.ProjectId == projectId);
            store.Surveys.RemoveAll(survey => survey.ProjectId == projectId);
            store.TagDatasets.RemoveAll(dataset => dataset.Dataset.ProjectId == projectId);
            store.Tags.RemoveAll(tag => tag.ProjectId == projectId);
            store.TagHotspots.RemoveAll(hotspot => hotspot.ProjectId == projectId);
            store.TagConnections.RemoveAll(connection => connection.ProjectId == projectId);
            store.TagAttachments.RemoveAll(attachment => tagIds.Contains(attachment.TagId));
            store.MarkupPolygons.RemoveAll(polygon => polygon.ProjectId == projectId);
            store.MarkupLines.RemoveAll(line => line.ProjectId == projectId);
            store.Measurements.RemoveAll(measurement => measurement.ProjectId == projectId);
            store.MetadataFilterPresets.RemoveAll(preset => preset.Preset.ProjectId == projectId);
            store.Components.RemoveAll(component => component.ProjectId == projectId);
            store.PointClouds.RemoveAll(pointCloud => pointCloud.PointCloud.ProjectId == projectId);
            store.Icons.RemoveAll(icon => icon.ProjectResourceId == project.ResourceId);
        }
        return Task.CompletedTask;
    }

    public Task<IList<string>> GetUniqueRegions()
    {
        lock (store)
        {
            IList<string> regions = store.Projects
                .Select(project => project.Project.Region)
                .Where(region => !string.IsNullOrWhiteSpace(region))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Order(StringComparer.OrdinalIgnoreCase)
                .ToList();
            return Task.FromResult(regions);
        }
    }

    public Task<ProjectCoverImageDto> GetCoverImage(UrlSlug urlSlug)
    {
        lock (store)
        {
            return Task.FromResult(ModelStore.Copy(store.GetProject(urlSlug).CoverImage));
        }
    }

    public Task<ProjectCoverImageDto> SaveCoverImage(ProjectCoverImageDto coverImage)
    {
        if (coverImage.Data == null || coverImage.Data.Length == 0)
            throw new FaultException("The cover image has no data.");
        lock (store)
        {
            ProjectRecord project = coverImage.UrlSlug != null ? store.GetProject(coverImage.UrlSlug) : store.GetProject(coverImage.ProjectId);
            coverImage.ProjectId = project.ProjectId;
            coverImage.UrlSlug = project.Project.UrlSlug;
            project.CoverImage = coverImage;
            return Task.FromResult(ModelStore.Copy(coverImage));
        }
    }

    public Task SetDefaultAsset(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            ProjectRecord project = store.GetProject(projectId);
            store.GetAsset(projectId, assetId);
            project.DefaultAssetId = assetId;
            foreach (AssetRecord asset in store.Assets.Where(asset => asset.ProjectId == projectId))
                asset.Asset.IsDefaultAsset = asset.AssetId == assetId;
        }
        return Task.CompletedTask;
    }

    private static void Validate(ProjectEditBasicInfoDto info)
    {
        if (info == null || string.IsNullOrWhiteSpace(info.Title))
            throw new FaultException("A project needs a title.");
        if (!Enum.IsDefined(info.DefaultDisplayMeasurementUnit))
            throw new FaultException("A project needs a unit to show lengths in.");
    }

    private UrlSlug UniqueUrlSlug(UrlSlug urlSlug, ProjectRecord except)
    {
        if (store.Projects.Any(project => project != except && string.Equals(project.Project.UrlSlug?.Value, urlSlug.Value, StringComparison.OrdinalIgnoreCase)))
            throw new FaultException($"Another project already has the URL '{urlSlug.Value}'.");
        return urlSlug;
    }

    private static ProjectModelItemDto ToModelItem(ProjectRecord project)
    {
        return new ProjectModelItemDto
        {
            DefaultAssetId = project.DefaultAssetId,
            ProjectId = project.ProjectId,
            ResourceId = project.ResourceId,
            UrlSlug = project.Project.UrlSlug,
            Title = project.Project.Title,
            IsLegacyProject = project.Project.IsLegacyProject,
            ArchiveVolumeSize = project.Project.ArchiveVolumeSize,
            IsArchivingEnabled = project.Project.ArchiveVolumeSize > 0,
            DefaultDisplayMeasurementUnit = project.Project.DefaultDisplayMeasurementUnit,
            DefaultHotspotRange = project.Project.DefaultHotspotRange,
        };
    }
}
