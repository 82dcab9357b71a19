/*
 * Layout for editing a project group. On initialisation it builds breadcrumbs, reads the project
 * group id from the route and, if a view model exists, subscribes once to its ItemChanged event.
 * The title uses the id and the view model's IsNew flag to choose between a new-application
 * heading and an edit heading.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

[Layout(typeof(WELSAVEL.R2S.Application.Client.Layouts.AdministrationLayout))]
public partial class ProjectGroupEditLayout : LayoutComponentBase
{
    private RouteData routeData;

    public Notification NotificationReference;

    /// <summary>
    /// Guards the ItemChanged subscription: it is cleared right after subscribing, so a later
    /// initialisation does not attach the handler a second time.
    /// </summary>
    private bool needToHookEvent;

    #region Public Properties
    /// <summary>
    /// With no id the title is the new one. With an id and a null view model, IsNew falls back to
    /// false, giving the edit title.
    /// </summary>
    public string Title => ProjectGroupId is null ? Loc["Nouvelle candidature"] : Loc[ViewModel?.IsNew ?? false ? "Nouvelle candidature" : "Modifier la candidature"];


    public ProjectGroupId? ProjectGroupId { get; set; }

    public IList<BreadcrumbItem> BreadcrumbItems { get; set; }
    #endregion

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy { get; set; }

    [Inject]
    private ErrorService ErrorService { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        BuildBreadcrumbs();

        ProjectGroupId = GetProjectGroupIdFromRoute();

        if (ViewModel != null && needToHookEvent)
        {
            ViewModel.ItemChanged += OnViewModelItemChanged!;
            needToHookEvent = false;
        }

    }
}
