/*
 * Serves both the new-project route, which has no id, and the edit route with an id.
 * Initialisation decodes the id into a slug, then has ViewModel load or create the entity. Save,
 * load and delete all run inside ErrorService.WithErrorHandlingAsync. A successful save also shows
 * a notification and resets the shared ProjectState.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Contexts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

[Route("model/projects/new")]
[Route("model/projects/{EditableEntityId}/edit/general")]
[RequireAuthenticationAttribute(Permission = Permission.ManageProjects)]
[Layout(typeof(ProjectEditLayout))]
public partial class ProjectEditGeneralPage : ComponentBase
{
    [Parameter]
    public string EditableEntityId { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    [Inject]
    public ProjectState ProjectState { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [Inject]
    public virtual IFeatureFlags Features { get; set; }

    public Notification NotificationReference { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Decode the slug
        var urlSlug = EditableEntityId is null ? null : UrlSlug.FromString(EditableEntityId);
        ViewModel.UrlSlug = urlSlug;

        // This must follow the slug assignment, because the load reads ViewModel after UrlSlug is
        // set.
        await LoadOrCreateEntityAsync();
    }

    private async Task LoadOrCreateEntityAsync()
    {
        await ErrorService.WithErrorHandlingAsync(ViewModel.LoadOrCreateEntityAsync);
    }

    private async Task TrySaveAsync()
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            await ViewModel.TrySaveAsync();
            // This runs only if TrySaveAsync returns without throwing, so a failed save shows no
            // success notice and leaves ProjectState.CurrentProject unchanged.
            NotificationReference.ShowSaveSuccessNotification();
            ProjectState.CurrentProject = null;
        });
    }

    private async Task TryDeleteAsync()
    {
        await ErrorService.WithErrorHandlingAsync(ViewModel.TryDeleteAsync);
    }
}
