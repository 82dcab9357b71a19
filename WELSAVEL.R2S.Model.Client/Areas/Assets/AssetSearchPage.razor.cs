/*
 * A routed Blazor page that lists a project's assets in a grid, open only to users allowed to
 * manage assets. On start-up it hands the cascaded current project and its asset source to the
 * injected view model. Each time the grid asks for data, LoadAssetsAsync runs the view model's
 * search inside the error service's handling. It then copies the total count and the current page
 * of items back into the grid's event arguments.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    [Route("model/projects/{UrlSlug}/assets")]
    [Layout(typeof(ProjectLayout))]
    [RequireAuthentication(Permission = Permission.ManageAssets)]
    public partial class AssetSearchPage : ComponentBase
    {
        private List<string?> fields;

        [Parameter]
        public int ProjectId
        {
            get;
            set;
        }

        [Parameter]
        public string? UrlSlug
        {
            get;
            set;
        }

        public bool IsLoading
        {
            get;
            private set;
        }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc
        {
            get;
            set;
        }

        [Inject]
        public AssetSearchViewModel ViewModel
        {
            get;
            set;
        }

        [Inject]
        public ErrorService ErrorService
        {
            get;
            set;
        }

        [CascadingParameter]
        public Project CurrentProject { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // SearchCoreAsync reads both Assets and Project, so both must be set before the grid's
            // first data request reaches the view model.
            ViewModel.Assets = CurrentProject.Assets;
            ViewModel.Project = CurrentProject;
        }

        private async Task LoadAssetsAsync(GridReadEventArgs args)
        {
            // IsLoading is set on each read and cleared once the grid arguments are filled. The
            // closing StateHasChanged call re-renders the page with the new value.
            IsLoading = true;
            Console.WriteLine($"Data requested: {(args.Request)}");
            await ErrorService.WithErrorHandlingAsync(async () =>
                    {
                        await ViewModel.SearchAsync(args.Request);
                    });
            // The grid uses Total for paging and Data as the rows of the requested page. Both are
            // read from the view model after the search has finished.
            args.Total = ViewModel.TotalItemCount;
            args.Data = ViewModel.Items;
            IsLoading = false;
            StateHasChanged();
        }
    }
}
