/*
 * Projects tab of the project group editor, guarded by one requirement on the project management
 * permission and one on owning project groups. Removals go to the admin service, after which the
 * view model is reloaded and the page re-rendered. Additions open one shared dialog in two modes,
 * an editable external-project mode and a view-only framework-partner mode.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

[Route("admin/project-groups/{EditableEntityId:int}/projects")]
[RequireAuthentication(Permission = Permission.ManageProjects)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Microsoft.AspNetCore.Components.Layout(typeof(ProjectGroupEditLayout))]
public partial class ProjectGroupProjectsEdit : ProjectGroupEditTabPage
{
    /// <summary>
    /// Each call goes through CallAsync with a lambda over the wrapped service.
    /// </summary>
    [Inject]
    protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminService { get; set; } = default!;   
    
    public AddProjectsDialog AddProjectsDialog { get; set; }
    public IEnumerable<int> ProjectsSelected { get; }
    
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = default!;


    /// <summary>
    /// Reloads the view model and then requests a render so the list reflects changes the caller
    /// just made on the server.
    /// </summary>
    protected async Task Refresh()
    {
        await this.ViewModel.LoadOrCreateEntityAsync();
        this.StateHasChanged();
    }

    protected async Task RemoveSelectedProjects(bool isViewOnly, ProjectLookupDto projectLookupDto)
    {
        // The route's int constraint supplies this id whenever the page is reached through that
        // route.
        var projectGroupId = (ProjectGroupId)this.EditableEntityId.Value;
        var projectId = (ProjectId)projectLookupDto.ProjectId.Value;

        // The view-only flag is forwarded unchanged with both ids, and the refresh runs only after
        // the delete call completes.
        await this.ProjectGroupAdminService.CallAsync(service =>
            service.DeleteProjectGroupProjects(projectGroupId, projectId, isViewOnly)
        );
        await this.Refresh();
    }

    /// <summary>
    /// Both dialog openers pass the same group id and current selection and differ only in
    /// isViewOnly.
    /// </summary>
    protected async Task ShowAddExternalProjectDialogAsync() =>
        await this.AddProjectsDialog.ShowAsync((ProjectGroupId)this.EditableEntityId.Value, isViewOnly: false, this.ProjectsSelected);
    
    protected async Task ShowAddFrameworkPartnerProjectDialogAsync() =>
        await this.AddProjectsDialog.ShowAsync((ProjectGroupId)this.EditableEntityId.Value, isViewOnly: true, this.ProjectsSelected);
}
