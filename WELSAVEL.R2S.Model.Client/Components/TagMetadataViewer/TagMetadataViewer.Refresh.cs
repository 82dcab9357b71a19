namespace WELSAVEL.R2S.Model.Client.Components.TagMetadataViewer;

public partial class TagMetadataViewer
{
	/// <summary>
	/// Shows the loaded metadata in the grid.
	/// </summary>
	protected Task RefreshAsync()
	{
		// The null check skips the rebind while no grid is attached.
		Grid?.Rebind();
		StateHasChanged();
		return Task.CompletedTask;
	}
}
