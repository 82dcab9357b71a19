/*
 * Asynchronous contract for saved metadata filter presets: names and full searches are listed per
 * project, while a single preset is read, saved or deleted by its own id alone, with no ProjectId.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IMetadataFilterPresetService
{
    Task<IList<MetadataFilterPresetNameDto>> GetMetadataFilterPresetNames(ProjectId projectId);

    Task<IList<MetadataFilterSearchDto>> GetAllMetadataFilterPresets(ProjectId projectId);

    Task<MetadataFilterPresetDto> GetMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId);

    Task<MetadataFilterPresetDto> CreateMetadataFilterPreset(MetadataFilterPresetDto metadataFilterPreset);

    Task<MetadataFilterPresetDto> SaveMetadataFilterPreset(MetadataFilterPresetDto metadataFilterPreset);

    /// <summary>
    /// Takes only the id, name and description, unlike SaveMetadataFilterPreset, which takes the
    /// whole DTO.
    /// </summary>
    Task SaveMetadataFilterPresetSummary(MetadataFilterPresetId metadataFilterPresetId, string name, string description);

    Task DeleteMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId);
}
