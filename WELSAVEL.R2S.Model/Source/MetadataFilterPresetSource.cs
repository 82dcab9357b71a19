using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Filter presets of the current study. SaveMetadataFilterPreset writes a preset by its id, while
/// CreateMetadataFilterPreset adds one. SaveMetadataFilterPresetSummary changes only the name and
/// description and passes no filters.
/// </summary>
public interface IMetadataFilterPresetSource
{
    /// <summary>
    /// Save metadata filter preset details and filters for an id
    /// </summary>
    /// <param name="metadataFilterPreset"></param>
    /// <returns></returns>
    Task<MetadataFilterPreset> SaveMetadataFilterPreset(MetadataFilterPreset metadataFilterPreset);

    /// <summary>
    /// Create metadata filter preset details and filters
    /// </summary>
    /// <param name="metadataFilterPreset"></param>
    /// <returns></returns>
    Task<MetadataFilterPreset> CreateMetadataFilterPreset(MetadataFilterPreset metadataFilterPreset);

    /// <summary>
    /// Delete filter preset for a specified id
    /// </summary>
    /// <param name="metadataFilterPresetId"></param>
    /// <returns></returns>
    Task DeleteMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId);

    /// <summary>
    /// Save summary information for a filter preset, i.e. name and description
    /// </summary>
    /// <param name="metadataFilterPresetId"></param>
    /// <param name="name"></param>
    /// <param name="description"></param>
    /// <returns></returns>
    Task SaveMetadataFilterPresetSummary(MetadataFilterPresetId metadataFilterPresetId, string name, string description);

    /// <summary>
    /// Get filter preset names with description for the current study
    /// </summary>
    /// <returns></returns>
    Task<IList<MetadataFilterPresetName>> GetMetadataFilterPresetNames();

    /// <summary>
    /// Get details and filters for a filter preset entry with a specified id
    /// </summary>
    /// <param name="metadataFilterPresetId"></param>
    /// <returns></returns>
    Task<MetadataFilterPreset> GetMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId);

    /// <summary>
    /// Get all metadata filter details for current study
    /// </summary>
    /// <returns></returns>
    Task<IList<MetadataFilterSearch>> GetAllMetadataFilters();
}
