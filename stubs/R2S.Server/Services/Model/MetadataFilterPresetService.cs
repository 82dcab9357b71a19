// Stand-in for the R2S backend: saved sets of tag metadata filters (presets) of a project.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class MetadataFilterPresetService(ModelStore store, UserSession session) : IMetadataFilterPresetService
{
    public Task<IList<MetadataFilterPresetNameDto>> GetMetadataFilterPresetNames(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<MetadataFilterPresetNameDto> names = Presets(projectId)
                .Select(preset => new MetadataFilterPresetNameDto { MetadataFilterPresetId = preset.Preset.MetadataFilterPresetId, Name = preset.Preset.Name })
                .ToList();
            return Task.FromResult(names);
        }
    }

    public Task<IList<MetadataFilterSearchDto>> GetAllMetadataFilterPresets(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<MetadataFilterSearchDto> presets = Presets(projectId)
                .Select(preset => new MetadataFilterSearchDto
                {
                    MetadataFilterPresetId = preset.Preset.MetadataFilterPresetId!.Value,
                    Name = preset.Preset.Name,
                    Description = preset.Preset.Description,
                    CreatedByUser = preset.CreatedByUser,
                    LastUpdatedUtc = preset.LastUpdatedUtc,
                })
                .ToList();
            return Task.FromResult(presets);
        }
    }

    public Task<MetadataFilterPresetDto> GetMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId)
    {
        lock (store)
        {
            return Task.FromResult(ModelStore.Copy(GetStored(metadataFilterPresetId).Preset));
        }
    }

    public Task<MetadataFilterPresetDto> CreateMetadataFilterPreset(MetadataFilterPresetDto metadataFilterPreset)
    {
        lock (store)
        {
            store.GetProject(metadataFilterPreset.ProjectId);
            CheckName(metadataFilterPreset.ProjectId, metadataFilterPreset.Name, null);
            metadataFilterPreset.MetadataFilterPresetId = new MetadataFilterPresetId(store.NewId());
            metadataFilterPreset.ResourceId = Guid.NewGuid();
            metadataFilterPreset.CreatedByUserId = session.User?.UserId ?? default;
            metadataFilterPreset.RowVersion = store.NewRowVersion();
            store.MetadataFilterPresets.Add(new MetadataFilterPresetRecord
            {
                Preset = metadataFilterPreset,
                CreatedByUser = session.User?.FullName,
                LastUpdatedUtc = DateTime.UtcNow,
            });
            return Task.FromResult(ModelStore.Copy(metadataFilterPreset));
        }
    }

    public Task<MetadataFilterPresetDto> SaveMetadataFilterPreset(MetadataFilterPresetDto metadataFilterPreset)
    {
        lock (store)
        {
            MetadataFilterPresetRecord record = GetStored(metadataFilterPreset.MetadataFilterPresetId ?? ModelStore.NotFound<MetadataFilterPresetId>("filter preset"));
            ModelStore.CheckRowVersion(record.Preset.RowVersion, metadataFilterPreset.RowVersion, "filter preset");
            CheckName(record.Preset.ProjectId, metadataFilterPreset.Name, record);
            metadataFilterPreset.ProjectId = record.Preset.ProjectId;
            metadataFilterPreset.ResourceId = record.Preset.ResourceId;
            metadataFilterPreset.CreatedByUserId = record.Preset.CreatedByUserId;
            metadataFilterPreset.RowVersion = store.NewRowVersion();
            record.Preset = metadataFilterPreset;
            record.LastUpdatedUtc = DateTime.UtcNow;
            return Task.FromResult(ModelStore.Copy(metadataFilterPreset));
        }
    }

    public Task SaveMetadataFilterPresetSummary(MetadataFilterPresetId metadataFilterPresetId, string name, string description)
    {
        lock (store)
        {
            MetadataFilterPresetRecord record = GetStored(metadataFilterPresetId);
            CheckName(record.Preset.ProjectId, name, record);
            record.Preset.Name = name;
            record.Preset.Description = description;
            record.Preset.RowVersion = store.NewRowVersion();
            record.LastUpdatedUtc = DateTime.UtcNow;
        }
        return Task.CompletedTask;
    }

    public Task DeleteMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId)
    {
        lock (store)
        {
            store.MetadataFilterPresets.Remove(GetStored(metadataFilterPresetId));
        }
        return Task.CompletedTask;
    }

    private IEnumerable<MetadataFilterPresetRecord> Presets(ProjectId projectId)
    {
        return store.MetadataFilterPresets
            .Where(preset => preset.Preset.ProjectId == projectId)
            .OrderBy(preset => preset.Preset.Name, StringComparer.OrdinalIgnoreCase);
    }

    private MetadataFilterPresetRecord GetStored(MetadataFilterPresetId metadataFilterPresetId)
    {
        return store.MetadataFilterPresets.SingleOrDefault(preset => preset.Preset.MetadataFilterPresetId == metadataFilterPresetId)
            ?? ModelStore.NotFound<MetadataFilterPresetRecord>("filter preset");
    }

    private void CheckName(ProjectId projectId, string name, MetadataFilterPresetRecord except)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new FaultException("A filter preset needs a name.");
        if (Presets(projectId).Any(preset => preset != except && string.Equals(preset.Preset.Name, name.Trim(), StringComparison.OrdinalIgnoreCase)))
            throw new FaultException($"The project already has a filter preset named '{name.Trim()}'.");
    }
}
