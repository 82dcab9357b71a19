/*
 * Base component for the project group edit tabs, which the projects tab page derives from. Each
 * time parameters are set, it copies the routed entity id into the view model and then asks the
 * view model to load or create the entity. Save, close and reopen actions all go through that same
 * view model.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Telerik.SvgIcons;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public partial class ProjectGroupEditTabPage : ComponentBase
{
    private int? currentProjectGroup;

    [Parameter]
    public int? EditableEntityId { get; set; }

    /// <summary>
    /// Converts the raw routed integer into the typed id through ProjectGroupId's explicit
    /// conversion.
    /// </summary>
    public ProjectGroupId? ProjectGroupId => (ProjectGroupId?)this.EditableEntityId;

    [CascadingParameter]
    public IList<BreadcrumbItem>? BreadcrumbItems { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; } = null!;

    [CascadingParameter]
    public Notification NotificationReference { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    public SecurityContext Security { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // The id is assigned before the load call so that the load sees the id of the current
        // route rather than the id from an earlier parameter set.
        this.ViewModel.EditableEntityId = this.EditableEntityId;
        await this.LoadOrCreateEntityAsync();
    }

    protected async Task LoadOrCreateEntityAsync()
    {
        await this.ViewModel.LoadOrCreateEntityAsync();
    }

    protected async Task SaveProjectGroupChangesAsync()
    {
        await this.ViewModel.TrySaveAsync();
        this.NotificationReference.ShowSaveSuccessNotification();
    }

    protected async Task CloseProjectGroupAsync()
    {
        // The delete method is passed to ErrorService without being invoked, so ErrorService runs
        // it; unlike the reopen action, no custom handler is supplied.
        await this.ErrorService.WithErrorHandlingAsync(
            this.ViewModel.TryDeleteAsync
        );
    }

    protected async Task ReopenProjectGroupAsync()
    {
        // Reopening reloads through the same path used on parameter changes, with HandleError
        // given as the handler for exceptions.
        await this.ErrorService.WithErrorHandlingAsync(
            this.LoadOrCreateEntityAsync,
            ex => this.HandleError(ex)
        );
    }
}
