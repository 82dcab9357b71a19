/*
 * Sets up the project-group edit view model and maps the base edit page's create, load, save and
 * delete hooks onto its own instance methods. The Item setter is the one place where the shown
 * group changes: it refreshes the title and raises ItemChanged, so tab pages sharing this view
 * model can redraw.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public partial class ProjectGroupEditPageViewModel
{
	private readonly ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;
	private IList<ProjectLookupDto> projectLookup = new List<ProjectLookupDto>();
	private ProjectGroupEditDto? item;

	public ProjectGroupEditPageViewModel(
		ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy,
		NavigationManager navigationManager,
		BusyOverlayService busyOverlayService,
		PromptDialogService promptDialogService)
		: base(navigationManager, busyOverlayService, promptDialogService)
	{
		this.projectGroupAdminServiceProxy = projectGroupAdminServiceProxy;
	}

	/// <summary>
	/// Raised when another project group, or a newer copy of it, is shown.
	/// </summary>
	public event EventHandler? ItemChanged;

	/// <summary>
	/// Gets or sets the project group shown on the pages of the group.
	/// </summary>
	public ProjectGroupEditDto? Item
	{
		get => item;
		set
		{
			item = value;
			RefreshPageTitle();
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Only a saved group that is currently enabled can be deleted; a null Item counts as not
	/// enabled.
	/// </summary>
	public override bool CanDelete => !IsNew && Item?.IsEnabled == true;

	protected override string EntityTypeDescription => ApplicationClientStrings.ProjectGroup;

	protected override string? EntityDisplayName => Item?.Name;

	/// <summary>
	/// Needs a saved item with an id; a null Item or a null ProjectGroupId throws here.
	/// </summary>
	protected override string GeneratePageUrl() => ApplicationRoutes.GetProjectGroupRoute(Item!.ProjectGroupId!.Value);

	public override Task CreateNewEntityAsync() => NewInstance();

	public override Task LoadEntityAsync() => LoadInstance();

	public override async Task SaveAsync()
	{
		await SaveInstance();
		// Copies the id the save left on Item into the base's EditableEntityId, so a newly created
		// group is afterwards addressed by its id; it stays null if the save produced none.
		EditableEntityId = Item?.ProjectGroupId?.Value;
	}

	public override Task DeleteAsync() => DeleteInstance();

	protected override string GetPageTitle() => IsNew ? ApplicationClientStrings.NewProjectGroup : Item?.Name ?? ApplicationClientStrings.ProjectGroup;
}
