/*
 * Caches, per project, the fetched tag datasets and the set of active dataset ids, and, per
 * dataset id, its icon resource name, colours and a lookup entry with its name and active flag.
 * LoadDataAsync fetches a project only the first time, while ForceReloadDataAsync always fetches
 * again and overwrites the entries. Both wait on the same single-slot semaphore, so loads and
 * reloads never overlap, and both hand the work to LoadCacheData.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client;

public partial class ProjectTagDatasetIconCache
{
    private const string DefaultTagIconResourceName = "ic_fluent_tag_24_filled";
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);
    private readonly HashSet<ProjectId> loadedProjectIds = new();
    private IDictionary<TagDatasetId, string> iconResourceNamesByTagDatasetId;
    private IDictionary<TagDatasetId, TagDatasetColoursModel> coloursByTagDatasetId;
    private static TagDatasetColoursModel DefaultTagDatasetColours { get; }

    public virtual bool IsLoaded { get; private set; }
    public IDictionary<TagDatasetId?, LookupDto<TagDatasetId>> TagDatasetLookup { get; }
    public Dictionary<ProjectId, HashSet<TagDatasetId>> ProjectActiveTagDatasetLookup { get; }
    public Dictionary<ProjectId, IList<TagDataset>> ProjectTagDatasetLookup { get; }

    public async Task ForceReloadDataAsync(Project project)
    {
        await semaphoreSlim.WaitAsync();
        try
        {
            // Reads false while the reload runs, and stays false if the fetch throws.
            IsLoaded = false;
            await LoadCacheData(project);
            if (!loadedProjectIds.Contains(project.ProjectId))
                loadedProjectIds.Add(project.ProjectId);
            IsLoaded = true;
        }
        finally
        {
            semaphoreSlim.Release();;
        }
    }

    public async Task LoadDataAsync(Project currentProject)
    {
        await semaphoreSlim.WaitAsync();
        try
        {
            if (loadedProjectIds.Contains(currentProject.ProjectId)) 
                return;

            await LoadCacheData(currentProject);
            loadedProjectIds.Add(currentProject.ProjectId);
            IsLoaded = true;
        }
        finally
        {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Each Remove before its Add clears an entry left by an earlier load, so a reload replaces
    /// entries instead of meeting an existing key.
    /// </summary>
    private async Task LoadCacheData(Project project)
    {
        var currentProjectTagDatasetLookup = new HashSet<TagDatasetId>();
        ProjectActiveTagDatasetLookup.Remove(project.ProjectId);
        // The set is registered before the fetch and filled in the loop below, so the instance
        // seen through the lookup grows as datasets are read.
        ProjectActiveTagDatasetLookup.Add(project.ProjectId, currentProjectTagDatasetLookup);

        var tagDatasets = await project.TagDatasets.FindAll();

        ProjectTagDatasetLookup.Remove(project.ProjectId);
        ProjectTagDatasetLookup.Add(project.ProjectId, tagDatasets);
        foreach (var tagDataset in tagDatasets)
        {
            iconResourceNamesByTagDatasetId.Remove(tagDataset.TagDatasetId.Value);
            iconResourceNamesByTagDatasetId.Add(tagDataset.TagDatasetId.Value, tagDataset.Icon ?? DefaultTagIconResourceName);

            coloursByTagDatasetId.Remove(tagDataset.TagDatasetId.Value);
            coloursByTagDatasetId.Add(tagDataset.TagDatasetId.Value, new TagDatasetColoursModel { FillColour = tagDataset.FillColour, HoverColour = tagDataset.HoverColour, SelectedColour = tagDataset.SelectedColour });

            // These maps are keyed by dataset id alone and shared across projects; a reload
            // overwrites only the ids it fetches again.
            TagDatasetLookup.Remove(tagDataset.TagDatasetId.Value);
            TagDatasetLookup.Add(tagDataset.TagDatasetId.Value, new LookupDto<TagDatasetId> { Id = tagDataset.TagDatasetId.Value, DisplayName = tagDataset.Name, IsActive = tagDataset.IsActive });

            // Inactive datasets still get icon, colour and lookup entries above but stay out of
            // the active set.
            if (tagDataset.IsActive)
            {
                currentProjectTagDatasetLookup.Add(tagDataset.TagDatasetId.Value);
            }
        }
    }
}
