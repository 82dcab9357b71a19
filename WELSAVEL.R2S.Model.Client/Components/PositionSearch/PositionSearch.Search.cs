using System.Threading;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.PositionSearch;

public partial class PositionSearch
{
    /// <summary>
    /// Picks positions in the viewer it is given.
    /// </summary>
    protected override void OnParametersSet()
    {
        // The helper is built once, on the first parameter set that has a viewer. A later Viewer
        // value keeps the helper bound to the first viewer.
        if (Viewer is not null && SelectionHelper is null)
        {
            SelectionHelper = new WELSAVEL.R2S.Model.Client.Components.SelectionHelper.SharedSelectionHelper(Viewer, PointCloudCrossHairManager, ModalManager);
        }
    }

    /// <summary>
    /// Searches again at the current position; nothing is done when the position has not changed.
    /// </summary>
    private async Task PerformSearch()
    {
        if (PositionSearchState.CurrentPosition is null)
            return;

        await SearchAsync();
    }

    /// <summary>
    /// Tells the viewer that the asset hotspots to show have changed.
    /// </summary>
    private void AssetVisibilityChanged()
    {
        if (Viewer is null)
            return;

        // Runs on the renderer's context because callers may be outside it. The task is discarded,
        // so callers never wait for the hotspot sync.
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
        // Cancels the previous results update before starting a new one.
        // TogglePositionSearchResultsVisibleInModel shares this source, so each cancels the
        // other's pending work.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();

        DatasetState.OnDatasetSearchResultsChanged(cts.Token);
        AssetVisibilityChanged();
    }
}
