namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class VisualModelFilteredWarningToolbar
{
    public ValueTask DisposeAsync()
    {
        cts?.Cancel();
        cts?.Dispose();
        return ValueTask.CompletedTask;
    }
}
