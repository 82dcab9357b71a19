/*
 * Creates the cache's lookup dictionaries empty and answers icon-name and colour queries for tag
 * datasets from them. Initialize and ForceRefresh pass the project to LoadDataAsync and
 * ForceReloadDataAsync. An id not found in the dictionaries returns DefaultTagIconResourceName or
 * DefaultTagDatasetColours.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client;

public partial class ProjectTagDatasetIconCache
{
    static ProjectTagDatasetIconCache()
    {
        // Built once for the type, so every cache returns this same instance for datasets that
        // have no colours of their own.
        DefaultTagDatasetColours = new TagDatasetColoursModel();
    }

    public ProjectTagDatasetIconCache()
    {
        iconResourceNamesByTagDatasetId = new Dictionary<TagDatasetId, string>();
        coloursByTagDatasetId = new Dictionary<TagDatasetId, TagDatasetColoursModel>();
        TagDatasetLookup = new Dictionary<TagDatasetId?, LookupDto<TagDatasetId>>();
        ProjectActiveTagDatasetLookup = new Dictionary<ProjectId, HashSet<TagDatasetId>>();
        ProjectTagDatasetLookup = new Dictionary<ProjectId, IList<TagDataset>>();
    }

    /// <summary>
    /// Loads the project's tag datasets once.
    /// </summary>
    public Task Initialize(Project project) => LoadDataAsync(project);

    /// <summary>
    /// Loads the project's tag datasets again, after they have changed.
    /// </summary>
    public Task ForceRefresh(Project project) => ForceReloadDataAsync(project);

    public string GetIconResourceName(TagDatasetId tagDatasetId) =>
        iconResourceNamesByTagDatasetId.TryGetValue(tagDatasetId, out var iconResourceName) ? iconResourceName : DefaultTagIconResourceName;

    public TagDatasetColoursModel GetTagDatasetColours(TagDatasetId tagDatasetId) =>
        coloursByTagDatasetId.TryGetValue(tagDatasetId, out var colours) ? colours : DefaultTagDatasetColours;
}
