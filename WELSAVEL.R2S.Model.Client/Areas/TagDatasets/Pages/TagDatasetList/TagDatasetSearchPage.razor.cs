/*
 * Lists the tag datasets of the project in the URL; only users holding the ManageTagDatasets
 * permission can open it. On initialisation it hands the cascaded project and its tag dataset
 * source to the injected view model, builds breadcrumbs and then runs a search. The page reads and
 * renders the view model's state, so the order in which the model is filled matters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList;

[Route("model/projects/{UrlSlug}/integrate/datasets/tags")]
[RequireAuthentication(Permission = Permission.ManageTagDatasets)]
[Layout(typeof(IntegrateLayout))]
public partial class TagDatasetSearchPage : ComponentBase
{
    private TagDatasetSearchViewModel viewModel;
    private ErrorService errorService;
    private Project currentProject;
    private string urlSlug;
    private IList<BreadcrumbItem> breadcrumbItems;
    private IStringLocalizer<ModelClientStrings> loc;

    /// <summary>
    /// Viewmodel for this page
    /// </summary>
    [Inject]
    public TagDatasetSearchViewModel ViewModel
    {
        get => viewModel;
        set => viewModel = value;
    }

    /// <summary>
    /// Service that provides support for all communication with the API endpoints.
    /// </summary>
    [Inject]
    public ErrorService ErrorService
    {
        get => errorService;
        set => errorService = value;
    }

    /// <summary>
    /// Supplied by an ancestor component rather than by the route. It must be non-null before
    /// initialisation, because OnInitializedAsync dereferences it.
    /// </summary>
    [CascadingParameter]
    public Project CurrentProject
    {
        get => currentProject;
        set => currentProject = value;
    }

    [Parameter] public string UrlSlug
    {
        get => urlSlug;
        set => urlSlug = value;
    }

    private IList<BreadcrumbItem> BreadcrumbItems
    {
        get => breadcrumbItems;
        set => breadcrumbItems = value;
    }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc
    {
        get => loc;
        set => loc = value;
    }

    /// <summary>
    /// The view model's GetUnfilteredItemsAsync reads both the dataset source and the project, so
    /// both are assigned before SearchAsync can load items.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        ViewModel.TagDatasets = CurrentProject.TagDatasets;
        ViewModel.Project = CurrentProject;
        BuildBreadcrumbs();
        await SearchAsync();
    }
}
