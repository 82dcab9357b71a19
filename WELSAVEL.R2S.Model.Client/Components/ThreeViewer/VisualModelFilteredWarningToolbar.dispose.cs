/*
 * Keeps the filter warning in step with the dataset selection. On start it subscribes one handler
 * to six DatasetState events, and each event triggers a re-render; DisposeAsync removes the same
 * six. Visibility changes are passed on to DatasetState with a cancellation token, and a new
 * change cancels the round before it.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class VisualModelFilteredWarningToolbar
{
    /// <summary>
    /// Draws the warning again whenever the datasets shown change.
    /// </summary>
    protected override void OnInitialized()
    {
        DatasetState.LayerSelectionChanged += DatasetState_Changed;
        DatasetState.AssetClassSelectionChanged += DatasetState_Changed;
        DatasetState.SurveySelectionChanged += DatasetState_Changed;
        DatasetState.TagDatasetSelectionChanged += DatasetState_Changed;
        DatasetState.TaskDatasetSelectionChanged += DatasetState_Changed;
        DatasetState.DatasetReset += DatasetState_Changed;
    }

    /// <summary>
    /// InvokeAsync moves the re-render onto the component's renderer, whatever thread raised the
    /// event. The returned task is discarded.
    /// </summary>
    private void DatasetState_Changed(object? sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);

    public ValueTask DisposeAsync()
    {
        DatasetState.LayerSelectionChanged -= DatasetState_Changed;
        DatasetState.AssetClassSelectionChanged -= DatasetState_Changed;
        DatasetState.SurveySelectionChanged -= DatasetState_Changed;
        DatasetState.TagDatasetSelectionChanged -= DatasetState_Changed;
        DatasetState.TaskDatasetSelectionChanged -= DatasetState_Changed;
        DatasetState.DatasetReset -= DatasetState_Changed;
        // Cancelling before disposing stops any work still running under the last token handed
        // out.
        cts?.Cancel();
        cts?.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Starts a new round of dataset changes: the previous one is cancelled.
    /// </summary>
    private CancellationToken NextChange()
    {
        // Asset and tag/task changes share this one source, so a change of either kind also
        // cancels one of the other kind that is still running.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        return cts.Token;
    }

    private void AssetVisibilityChanged()
    {
        var ct = NextChange();
        // Both notifications get the same token, so one later change cancels both.
        DatasetState.OnAssetClassVisibilityChanged(ct);
        DatasetState.OnSurveyVisibilityChanged(ct);
    }

    private void TagAndTaskVisibilityChanged()
    {
        var ct = NextChange();
        DatasetState.OnTagDatasetVisibilityChanged(ct);
        DatasetState.OnTaskDatasetVisibilityChanged(ct);
    }

    /// <summary>
    /// Layer changes take no token and leave any running round alone.
    /// </summary>
    private void LayerVisibilityChanged() => DatasetState.OnLayerVisibilityChanged();
}
