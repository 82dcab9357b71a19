/*
 * Loads the tag dataset overviews for a project-based search page. The items are refreshed by
 * forcing a reload of the project's icon cache, fetching every dataset from the source and mapping
 * each one to an overview model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList;

public partial class TagDatasetSearchViewModel : SearchPageViewModelBase<TagDatasetOverviewViewModel>
{
    private ITagDatasetSource tagDatasets;
    private Project project;
    private IPermissionChecker permissions;
    private readonly ProjectTagDatasetIconCache projectTagDatasetIconCache;

    public ITagDatasetSource TagDatasets
    {
        get => tagDatasets;
        set => tagDatasets = value;
    }

    /// <summary>
    /// Service that handles retrieving icon paths for individual tag datasets.
    /// </summary>
    internal ProjectTagDatasetIconCache ProjectTagDatasetIconCache => projectTagDatasetIconCache;

    /// <summary>
    /// Evaluated on each read, so a change in the permission checker shows up without rebuilding
    /// the model.
    /// </summary>
    public bool CanEdit
    {
        get => permissions.HasPermission(Permission.ManageTagDatasets);
    }

    /// <summary>
    /// Write-only; it is set by the page and consumed only by the icon cache refresh.
    /// </summary>
    public Project Project
    {
        set => project = value;
    }

    protected override async Task<IEnumerable<TagDatasetOverviewViewModel>> GetUnfilteredItemsAsync()
    {
        // Awaited before the fetch, so the cache has been refreshed by the time the lazily
        // evaluated Select runs CreateOverviewViewModel.
        await ProjectTagDatasetIconCache.ForceRefresh(project);

        var searchResults = await TagDatasets.FindAll();

        return searchResults.Select(CreateOverviewViewModel);
    }
}
