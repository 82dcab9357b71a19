/*
 * Manages saved metadata filter presets through an IMetadataFilterPresetService caller. Public
 * members forward to async helpers, and two private converters build name and search models from
 * their DTOs field by field. The MetadataFilterPresetMapper built at construction takes no
 * context.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMetadataFilterPresetSource
{
    public RemoteMetadataFilterPresetSource(IProjectContext context, IServiceCaller<IMetadataFilterPresetService> metadataFilterPresetService)
    {
        this.context = context;
        this.metadataFilterPresetService = metadataFilterPresetService;
        mapper = new MetadataFilterPresetMapper();
    }

    public Task<MetadataFilterPreset> SaveMetadataFilterPreset(MetadataFilterPreset metadataFilterPreset) => SaveMetadataFilterPresetAsync(metadataFilterPreset);

    public Task<MetadataFilterPreset> CreateMetadataFilterPreset(MetadataFilterPreset metadataFilterPreset) => CreateMetadataFilterPresetAsync(metadataFilterPreset);

    public Task DeleteMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId) => DeleteMetadataFilterPresetAsync(metadataFilterPresetId);

    /// <summary>
    /// Changes only the name and description of an existing preset, identified by its id. Unlike
    /// SaveMetadataFilterPreset, it returns no preset.
    /// </summary>
    public Task SaveMetadataFilterPresetSummary(MetadataFilterPresetId metadataFilterPresetId, string name, string description) => SaveMetadataFilterPresetSummaryAsync(metadataFilterPresetId, name, description);

    public Task<IList<MetadataFilterPresetName>> GetMetadataFilterPresetNames() => GetMetadataFilterPresetNamesAsync();

    public Task<MetadataFilterPreset> GetMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId) => GetMetadataFilterPresetAsync(metadataFilterPresetId);

    /// <summary>
    /// Returns MetadataFilterSearch entries, which carry the description, author and last-modified
    /// time as well as the id and name that GetMetadataFilterPresetNames gives.
    /// </summary>
    public Task<IList<MetadataFilterSearch>> GetAllMetadataFilters() => GetAllMetadataFilterPresetsAsync();

    /// <summary>
    /// Copies just the id and name. A null dto fails on the first member access with a
    /// NullReferenceException.
    /// </summary>
    private MetadataFilterPresetName FromDtoToMetadataFilterPresetName(MetadataFilterPresetNameDto dto)
    {
        return new MetadataFilterPresetName
        {
            MetadataFilterPresetId = dto.MetadataFilterPresetId,
            Name = dto.Name,
        };
    }

    /// <summary>
    /// The DTO's LastUpdatedUtc goes into the model's LastModifiedUtc, the one field whose name
    /// differs. The other four fields are copied under the same names.
    /// </summary>
    private MetadataFilterSearch FromDtoToMetadataFilterSearch(MetadataFilterSearchDto dto)
    {
        return new MetadataFilterSearch
        {
            MetadataFilterPresetId = dto.MetadataFilterPresetId,
            Name = dto.Name,
            Description = dto.Description,
            CreatedByUser = dto.CreatedByUser,
            LastModifiedUtc = dto.LastUpdatedUtc,
        };
    }
}
