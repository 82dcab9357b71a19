/*
 * Creates, reads, saves and deletes tag datasets and their settings through an ITagDatasetService
 * caller. The constructor builds a context-bound TagDatasetMapper and a TagDatasetSettingsMapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagDatasetSource
{
    public RemoteTagDatasetSource(IProjectContext context, IServiceCaller<ITagDatasetService> tagDatasetService)
    {
        this.context = context;
        this.tagDatasetService = tagDatasetService;
        mapper = new TagDatasetMapper(context);
        settingsMapper = new TagDatasetSettingsMapper();
    }

    /// <summary>
    /// The new dataset exists only in memory, already stamped with the context's ProjectId. No
    /// service call is made.
    /// </summary>
    public Task<TagDataset> CreateNew() => Task.FromResult(new TagDataset(context) { ProjectId = context.ProjectId });

    public Task<IList<TagDataset>> FindAll() => GetAll();

    public Task<TagDataset> GetTagDataset(TagDatasetId tagDatasetId) => Get(tagDatasetId);

    public Task<TagDataset> SaveTagDataset(TagDataset tagDataset) => Save(tagDataset);

    public Task<TagDatasetSettings> GetTagDatasetSettings(TagDatasetId tagDatasetId) => Settings(tagDatasetId);

    /// <summary>
    /// Save is overloaded: a TagDatasetSettings argument selects the settings overload, and a
    /// TagDataset selects the dataset one.
    /// </summary>
    public Task<TagDatasetSettings> SaveTagDatasetSettings(TagDatasetSettings tagDatasetSettings) => Save(tagDatasetSettings);

    public Task DeleteTagDataset(TagDataset tagDataset) => Delete(tagDataset);
}
