/*
 * Resets remembered search state when the project changes, builds descriptors from the active
 * metadata filters, compares them with the last search, toggles the filter panel together with
 * user-defined metadata, and passes search-result changes on to the dataset state and the viewer's
 * hotspots.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class QuickSearch
{
    /// <summary>
    /// Forgets what was searched in another project.
    /// </summary>
    private Task DetectProjectChanged()
    {
        // Nothing is reset without a loaded project, or when it is the project the last search ran
        // in.
        if (CurrentProject is not null && QuickSearchState.LastSearchProjectId != CurrentProject.ProjectId)
        {
            metadataFilterStates.Clear();
            previousSearchFilter = null;
            previousTotalItemCount = 0;
            QuickSearchState.TagIdWhiteList = null;
        }

        return Task.CompletedTask;
    }

    private IList<TagMetadataFilterDescriptor> GetMetadataFilterDescriptors() =>
        QuickSearchUtility.ToDescriptors(QuickSearchState.ActiveMetadataFilters);

    /// <summary>
    /// With no earlier search the filters never compare equal.
    /// </summary>
    private static bool AreTagMetadataFiltersEqual(TagFilterParameters current, TagFilterParameters? previous) =>
        previous is not null && QuickSearchUtility.AreEqual(current.TagMetadataFilterDescriptors, previous.TagMetadataFilterDescriptors);

    private void ToggleFilterVisiblity()
    {
        // The new visibility is the inverse of the current user-defined activation, so the panel
        // and that activation flip together.
        QuickSearchState.FiltersVisible = !DatasetState.IsActive(MetadataType.UserDefined);
        if (QuickSearchState.FiltersVisible)
            DatasetState.Activate(MetadataType.UserDefined);
        else
            DatasetState.Deactivate(MetadataType.UserDefined);
        ProjectActiveTab.ChildTabHasChanged();
        StateHasChanged();
    }

    /// <summary>
    /// Tells the viewer that the asset hotspots to show have changed.
    /// </summary>
    private void AssetVisibilityChanged()
    {
        if (Viewer is null)
            return;

        // The hotspot sync is queued through InvokeAsync and not awaited, so this method returns
        // at once.
        _ = InvokeAsync(async () =>
        {
            await Viewer.SyncHotspotsAsync();
            Viewer.HotspotStateHasChanged();
        });
    }

    /// <summary>
    /// Tells the dataset state that the search results have changed.
    /// </summary>
    private void DatasetSearchResultsChanged()
    {
        DatasetState.OnDatasetSearchResultsChanged(cts.Token);
        AssetVisibilityChanged();
    }
}
