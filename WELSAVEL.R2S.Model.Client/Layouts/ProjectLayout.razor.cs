/*
 * Loads the project named by the URL slug into the shared ProjectState and exposes it as
 * CurrentProject, inside MainLayout. Each parameter update checks the slug and authentication. It
 * fetches only when no project is loaded or the slug differs, then resets the space-time point
 * filter.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Shared;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Model.Client.Contexts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Layouts;

[Layout(typeof(MainLayout))]
public partial class ProjectLayout : LayoutComponentBase
{
    private bool isLoading;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [Inject]
    public required ProjectState ProjectState { get; set; }

    [Inject]
    public required IProjectSource ProjectSource { get; set; }

    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required ErrorService ErrorService { get; set; }

    [Inject]
    public required SecurityContext SecurityContext { get; set; }

    [Inject]
    public required GlobalVisualSettings GlobalVisualSettings { get; set; }

    public Project? CurrentProject { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Parameters can be set again while the fetch below is awaited. This flag stops a second,
        // overlapping load.
        if (isLoading)
            return;

        GetProjectIdFromRoute();
        var urlSlug = GetUrlSlugFromRoute();

        if (urlSlug is null)
        {
            CurrentProject = null;
            return;
        }

        if (!SecurityContext.IsAuthenticated)
        {
            // With an SSO identity the user goes home; otherwise they go to login.
            if (SecurityContext.HasSsoIdentity)
                NavigationManager.NavigateToHome();
            else
                NavigationManager.RedirectToLogin();

            return;
        }

        // Reloads on a slug change; for example, a loaded "alpha" with URL slug "beta" triggers a
        // fetch.
        if (!ProjectState.IsProjectLoaded || ProjectState.CurrentProject.UrlSlug?.Value != urlSlug.Value)
        {
            isLoading = true;

            await ErrorService.WithErrorHandlingAsync(async ()
                => ProjectState.CurrentProject = await ProjectSource.GetProject(urlSlug));

            GlobalVisualSettings.SpaceTimePointFilterSettings = new SpaceTimePointFilterSettings();
            isLoading = false;
        }

        CurrentProject = ProjectState.CurrentProject;
    }
}
