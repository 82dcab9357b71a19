namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class VisualModelFilteredWarningToolbar
{
    public ValueTask DisposeAsync()
    {
        cts?.Cancel();
        cts?.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Starts a new round of dataset changes: the previous one is cancelled.
    /// </summary>
    private CancellationToken NextChange()
    {
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        return cts.Token;
    }

    private void AssetVisibilityChanged()
    {
        var ct = NextChange();
        DatasetState.OnAssetClassVisibilityChanged(ct);
        DatasetState.OnSurveyVisibilityChanged(ct);
    }

    private void TagAndTaskVisibilityChanged()
    {
        var ct = NextChange();
        DatasetState.OnTagDatasetVisibilityChanged(ct);
        DatasetState.OnTaskDatasetVisibilityChanged(ct);
    }

    private void LayerVisibilityChanged() => DatasetState.OnLayerVisibilityChanged();
}
