/*
 * Backs a project group edit page: project lookups are filled first, then either a new enabled
 * item is built or the existing one is fetched by id. Saves and deletes go through the admin
 * service proxy.
 */
using Codify.Collections;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public partial class ProjectGroupEditPageViewModel : SingleEntityPageViewModelBase
{
	public async Task NewInstance()
	{
		await LoadLookups();
		Item = new ProjectGroupEditDto
		{
			IsEnabled = true
		};

		await Task.CompletedTask;
	}

	protected async Task LoadInstance()
	{
		if (!IsNew)
		{
			await LoadLookups();
			// The null-forgiving cast relies on EditableEntityId being set whenever IsNew is
			// false.
			var projectGroup = (ProjectGroupId)EditableEntityId!;
			Item = await projectGroupAdminServiceProxy.CallAsync(service => service.GetProjectGroup(projectGroup));
		}
	}

	private async Task LoadLookups()
	{
		projectLookup = await projectGroupAdminServiceProxy.CallAsync(service => service.GetAllProjectLookups());
	}

	protected async Task SaveInstance()
	{
		// Item is replaced by the returned group, so the page shows what the service sent back.
		Item = await projectGroupAdminServiceProxy.CallAsync(service => service.SaveProjectGroup(Item));
	}

	protected async Task DeleteInstance()
	{
		// With no item or no id yet, nothing is deleted and no navigation happens.
		if (Item?.ProjectGroupId is not null)
		{
			await projectGroupAdminServiceProxy.CallAsync(service => service.DeleteProjectGroup(Item.ProjectGroupId.Value));
			NavigationManager.NavigateTo("admin/project-groups");
		}
	}
}
