/*
 * Asynchronous contract for a project's tag datasets: list them as full DTOs, as active dataset
 * entries or as id lookups, and get, save or delete one, along with its separate settings.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagDatasetService
{
    Task<IList<TagDatasetDto>> GetTagDatasets(ProjectId projectId);

    Task<IList<TagDatasetDatasetDto>> GetAllActive(ProjectId projectId);

    Task<IList<LookupDto<TagDatasetId>>> GetAllLookups(ProjectId projectId);

    Task<TagDatasetDto> GetTagDataset(ProjectId projectId, TagDatasetId tagDatasetId);

    /// <summary>
    /// Save takes the ProjectId apart from the DTO and answers with a TagDatasetDto.
    /// </summary>
    Task<TagDatasetDto> SaveTagDataset(ProjectId projectId, TagDatasetDto tagDataset);

    Task DeleteTagDataset(ProjectId projectId, TagDatasetId tagDatasetId);

    Task<TagDatasetSettingsDto> GetTagDatasetSettings(ProjectId projectId, TagDatasetId tagDatasetId);

    Task<TagDatasetSettingsDto> SaveTagDatasetSettings(ProjectId projectId, TagDatasetSettingsDto tagDatasetSettings);
}
