/*
 * Routable Blazor page that lists a project's tags in a Telerik grid under the project layout.
 * Initialisation first prepares the icon cache, then hands the cascaded project to the injected
 * view model. Each grid read runs SearchAsync, which searches through the view model inside the
 * error service and copies the total and items back to the grid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

[Route($"model/projects/{{{nameof(UrlSlug)}}}/tags")]
[Layout(typeof(ProjectLayout))]
public partial class TagSearchPage : ComponentBase
{
	private List<string> fields = [];
	[Inject]
	public TagSearchViewModel ViewModel { get; set; } = null!;
	[Inject]
	public ErrorService ErrorService { get; set; } = null!;
	[Inject]
	public ISvgIconCache IconCache { get; set; } = null!;

	[CascadingParameter]
	public Project? CurrentProject { get; set; }

	[Parameter]
	public int ProjectId { get; set; }

	[Parameter]
	public string? UrlSlug { get; set; }

	public bool IsLoading { get; private set; }

	[Inject]
	private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
	private async Task SearchAsync(GridReadEventArgs args)
	{
		// The flag stays set across the awaited search and is cleared just before the re-render.
		IsLoading = true;
		Console.WriteLine($"Data requested: {args.Request}");
		await ErrorService.WithErrorHandlingAsync(async () =>
		{
			await ViewModel.SearchAsync(args.Request);
		});
		args.Total = ViewModel.TotalItemCount;
		args.Data = ViewModel.Items;
		IsLoading = false;
		StateHasChanged();
	}
	protected override async Task OnInitializedAsync()
	{
		await InitializeIconCacheAsync();
		// SearchCoreAsync reads Project, so the view model needs this value before any search
		// runs.
		ViewModel.Project = CurrentProject!;
	}
}
