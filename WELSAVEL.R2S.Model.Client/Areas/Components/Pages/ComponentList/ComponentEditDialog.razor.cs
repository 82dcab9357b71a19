/*
 * Blazor dialog that edits one component of the cascaded project through the injected view model.
 * Show sets the component and project ids and loads the edit data; Save writes it back and
 * refreshes the project's cached bounding box. Show must run before Save, because both view model
 * calls use the ids that Show sets.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentEditDialog : ComponentBase
{
	private bool hasRendered = false;
	private Project currentProject;
	private ComponentEditDialogViewModel viewModel;
	private IStringLocalizer<ModelClientStrings> loc;
	public string Title
	{
		get;
	}
	public bool IsVisible
	{
		get;
		set;
	}
	[CascadingParameter]
	public Project CurrentProject
	{
		get => currentProject; 
		set
		{
			currentProject = value;
		}
	}
	[Inject]
	public ComponentEditDialogViewModel ViewModel
	{
		get => viewModel; 
		set
		{
			viewModel = value;
		}
	}
	[Inject]
	private IStringLocalizer<ModelClientStrings> Loc
	{
		get => loc; 
		set
		{
			loc = value;
		}
	}

	// Public
	public async Task Show(ComponentId componentId)
	{
		IsVisible = true;
		ViewModel.ComponentId = componentId;
		ViewModel.ProjectId = CurrentProject.ProjectId;
		await LoadAsync();
		// Re-renders the dialog once the data has loaded, so the fields show the fetched values
		// along with its visibility.
		StateHasChanged();
	}
	public async Task Save()
	{
		await ViewModel.SaveAsync();
		await CurrentProject.UpdateCachedBoundingBox();
		Hide();
	}
	// Private
	private async Task LoadAsync()
	{
		await ViewModel.LoadAsync();
	}
}
