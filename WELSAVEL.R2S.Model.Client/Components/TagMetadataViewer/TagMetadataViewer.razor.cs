/*
 * Shows one tag's metadata in a Telerik grid. Each time parameters are set, it points the injected
 * view model at the current project's tag metadata source, loads that tag's rows, sets an
 * ascending sort on Name if the grid exists, then calls RefreshAsync.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags.Metadata;

namespace WELSAVEL.R2S.Model.Client.Components.TagMetadataViewer;

public partial class TagMetadataViewer : ComponentBase
{
	#region Parameters
	[EditorRequired]
	[Parameter]
	public TagId TagId { get; set; }

	[Inject]
	public TagMetadataViewModel ViewModel { get; set; } = null!;

	[CascadingParameter]
	public Project CurrentProject { get; set; } = null!;

	public TelerikGrid<TagMetadata> Grid { get; set; } = null!;
	#endregion

	#region Localisation
	[Inject]
	private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
	#endregion


	protected async override Task OnParametersSetAsync()
	{
		// The source must be assigned before LoadMetadataAsync, because that method reads it.
		ViewModel.TagMetadataSource = CurrentProject.TagMetadatum;
		// Load data for grid
		await ViewModel.LoadMetadataAsync(TagId);

		await SortGrid();

		await RefreshAsync();
	}

	protected async Task SortGrid()
	{
		// When Grid is null the sort is skipped, but the load and refresh still run.
		if (Grid != null)
		{
			// Set initial sorting states to grid - sorts the data in ascending order
			await Grid.SetStateAsync(new GridState<TagMetadata>
			{
				SortDescriptors = new List<Telerik.DataSource.SortDescriptor> { new() { Member = "Name", SortDirection = Telerik.DataSource.ListSortDirection.Ascending } }
			});
		}
	}
}
