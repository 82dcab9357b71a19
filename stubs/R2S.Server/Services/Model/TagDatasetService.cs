// Stand-in for the R2S backend: the tag datasets of a project (the kinds of datatags it holds) and their settings.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagDatasetService(ModelStore store) : ITagDatasetService
{
    public Task<IList<TagDatasetDto>> GetTagDatasets(ProjectId projectId)
    {
        lock (store)
        {
            IList<TagDatasetDto> datasets = Datasets(projectId).Select(dataset => ModelStore.Copy(dataset.Dataset)).ToList();
            return Task.FromResult(datasets);
        }
    }

    public Task<IList<TagDatasetDatasetDto>> GetAllActive(ProjectId projectId)
    {
        lock (store)
        {
            IList<TagDatasetDatasetDto> datasets = Datasets(projectId)
                .Where(dataset => dataset.Dataset.IsActive)
                .Select(dataset => new TagDatasetDatasetDto
                {
                    TagDatasetId = dataset.TagDatasetId,
                    Name = dataset.Dataset.Name,
                    DatasetType = dataset.Dataset.DatasetType,
                    IsShownByDefault = dataset.Dataset.IsShownDefault,
                })
                .ToList();
            return Task.FromResult(datasets);
        }
    }

    public Task<IList<LookupDto<TagDatasetId>>> GetAllLookups(ProjectId projectId)
    {
        lock (store)
        {
            IList<LookupDto<TagDatasetId>> lookups = Datasets(projectId)
                .Select(dataset => new LookupDto<TagDatasetId>
                {
                    Id = dataset.TagDatasetId,
                    DisplayName = dataset.Dataset.Name,
                    IsActive = dataset.Dataset.IsActive,
                })
                .ToList();
            return Task.FromResult(lookups);
        }
    }

    public Task<TagDatasetDto> GetTagDataset(ProjectId projectId, TagDatasetId tagDatasetId)
    {
        lock (store)
        {
            return Task.FromResult(ModelStore.Copy(store.GetTagDataset(projectId, tagDatasetId).Dataset));
        }
    }

    public Task<TagDatasetDto> SaveTagDataset(ProjectId projectId, TagDatasetDto tagDataset)
    {
        if (string.IsNullOrWhiteSpace(tagDataset.Name))
            throw new FaultException("A tag dataset needs a name.");
        lock (store)
        {
            store.GetProject(projectId);
            TagDatasetRecord record = tagDataset.TagDatasetId.HasValue ? store.GetTagDataset(projectId, tagDataset.TagDatasetId.Value) : null;
            if (Datasets(projectId).Any(dataset => dataset != record && string.Equals(dataset.Dataset.Name, tagDataset.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
                throw new FaultException($"The project already has a tag dataset named '{tagDataset.Name.Trim()}'.");

            tagDataset.ProjectId = projectId;
            if (record == null)
            {
                tagDataset.TagDatasetId = new TagDatasetId(store.NewId());
                tagDataset.ResourceId = Guid.NewGuid();
                record = new TagDatasetRecord
                {
                    Settings = new TagDatasetSettingsDto
                    {
                        TagDatasetId = tagDataset.TagDatasetId,
                        ProjectId = projectId,
                        CanManageAttachments = true,
                        CanEditTags = true,
                        CanEditNameAndDescription = true,
                        CanEditPositionCoordinates = true,
                        CanEditLabels = true,
                        CanEditMetadata = true,
                        CanEditLinks = true,
                        RowVersion = store.NewRowVersion(),
                    },
                };
                store.TagDatasets.Add(record);
            }
            else
            {
                ModelStore.CheckRowVersion(record.Dataset.RowVersion, tagDataset.RowVersion, "tag dataset");
                tagDataset.ResourceId = record.Dataset.ResourceId;
            }

            tagDataset.RowVersion = store.NewRowVersion();
            record.Dataset = tagDataset;
            record.Settings.IsActive = tagDataset.IsActive;
            record.Settings.IsHierarchical = tagDataset.IsHierarchical;
            record.Settings.IsShownDefault = tagDataset.IsShownDefault;
            record.Settings.CanAddTags = tagDataset.CanAddTags;
            return Task.FromResult(ModelStore.Copy(tagDataset));
        }
    }

    public Task DeleteTagDataset(ProjectId projectId, TagDatasetId tagDatasetId)
    {
        lock (store)
        {
            TagDatasetRecord record = store.GetTagDataset(projectId, tagDatasetId);
            if (store.Tags.Any(tag => tag.Tag.TagDatasetId == tagDatasetId))
                throw new FaultException($"The tag dataset '{record.Dataset.Name}' still has tags. Delete them first.");
            store.TagDatasets.Remove(record);
            store.MetadataFilterPresets.ForEach(preset => preset.Preset.TagDatasetIds?.Remove(tagDatasetId));
        }
        return Task.CompletedTask;
    }

    public Task<TagDatasetSettingsDto> GetTagDatasetSettings(ProjectId projectId, TagDatasetId tagDatasetId)
    {
        lock (store)
        {
            return Task.FromResult(ModelStore.Copy(store.GetTagDataset(projectId, tagDatasetId).Settings));
        }
    }

    public Task<TagDatasetSettingsDto> SaveTagDatasetSettings(ProjectId projectId, TagDatasetSettingsDto tagDatasetSettings)
    {
        lock (store)
        {
            TagDatasetRecord record = store.GetTagDataset(projectId, tagDatasetSettings.TagDatasetId ?? ModelStore.NotFound<TagDatasetId>("tag dataset"));
            ModelStore.CheckRowVersion(record.Settings.RowVersion, tagDatasetSettings.RowVersion, "tag dataset settings");
            tagDatasetSettings.ProjectId = projectId;
            tagDatasetSettings.RowVersion = store.NewRowVersion();
            record.Settings = tagDatasetSettings;
            record.Dataset.IsActive = tagDatasetSettings.IsActive;
            record.Dataset.IsHierarchical = tagDatasetSettings.IsHierarchical;
            record.Dataset.IsShownDefault = tagDatasetSettings.IsShownDefault;
            record.Dataset.CanAddTags = tagDatasetSettings.CanAddTags;
            record.Dataset.RowVersion = store.NewRowVersion();
            return Task.FromResult(ModelStore.Copy(tagDatasetSettings));
        }
    }

    private IEnumerable<TagDatasetRecord> Datasets(ProjectId projectId)
    {
        store.GetProject(projectId);
        return store.TagDatasets
            .Where(dataset => dataset.Dataset.ProjectId == projectId)
            .OrderBy(dataset => dataset.Dataset.Name, StringComparer.OrdinalIgnoreCase);
    }
}
