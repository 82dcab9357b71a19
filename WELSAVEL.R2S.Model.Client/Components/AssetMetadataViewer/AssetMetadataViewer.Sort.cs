namespace WELSAVEL.R2S.Model.Client.Components.AssetMetadataViewer;

public partial class AssetMetadataViewer
{
    /// <summary>
    /// Shows the loaded metadata in the grid; <see cref="RefreshGrid"/> then sorts it by name.
    /// </summary>
    private Task SortGrid()
    {
        // Does nothing until the grid has rendered and its reference is set.
        Grid?.Rebind();
        return Task.CompletedTask;
    }
}
