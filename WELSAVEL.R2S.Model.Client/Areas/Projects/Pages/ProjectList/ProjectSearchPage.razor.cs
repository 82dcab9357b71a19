/*
 * Lists projects at the site root and at model/projects for any authenticated user. On
 * initialization the page runs a search, then clears the shared ProjectState's current project.
 * ProjectSearchPageViewModel supplies the unfiltered items: it fetches every ProjectInfo from its
 * source, maps each one through MapForDisplay, and orders the results by display name.
 * ProjectOverviewViewModel wraps one ProjectInfo and works out its display values and links again
 * on every read.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectList
{
    using Codify.Common;
    using WELSAVEL.R2S.Core.Client.Authentication;
    using WELSAVEL.R2S.Core.Client.Contexts;
    using WELSAVEL.R2S.Core.Client.Localisation;
    using WELSAVEL.R2S.Core.Client.Pages;
    using WELSAVEL.R2S.Core.Client.Services;
    using WELSAVEL.R2S.Model.Client.Components;
    using WELSAVEL.R2S.Model.Client.Contexts;
    using WELSAVEL.R2S.Model.Client.Layouts;
    using WELSAVEL.R2S.Model.Client.Localisation;
    using WELSAVEL.R2S.Model.Source;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;

    public partial class ProjectOverviewViewModel
    {
        private readonly Uri baseUri;
        private readonly ProjectInfo projectInfo;

        public string DisplayName { get { return projectInfo.Title; } }
        public bool IsLegacyProject { get { return projectInfo.IsLegacyProject; } }
        public string ModifiedByUser { get { return projectInfo.ModifiedByUser; } }
        /// <summary>
        /// The time is converted on every read, so it follows the local time zone of the machine
        /// running this code; ToLocalTime treats a DateModified whose Kind is Unspecified as UTC.
        /// </summary>
        public DateTime DateModifiedLocal { get { return projectInfo.DateModified.ToLocalTime(); } }

        /// <summary>
        /// WebModelUrl builds the link from the base URI and the project on each access, and the
        /// result is not cached.
        /// </summary>
        public string Url { get { return WebModelUrl.ForProject(baseUri, projectInfo).ToString(); } } 
        public string EditUrl { get { return WebModelUrl.ForEditProject(baseUri, projectInfo).ToString(); } }

        /// <summary>
        /// Only a null Thumbnail falls back to the generic image; an empty string is returned as it
        /// is.
        /// </summary>
        public string CoverImageUrl { get { return projectInfo.Thumbnail ?? "cover-images/generic_project_image.png"; } }
        public bool CanEdit { get; }
    }

    [Route("")]
    [Route("model/projects")]
    [RequireAuthentication]
    [Layout(typeof(ProjectsLayout))]
    public partial class ProjectSearchPage : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public ProjectSearchPageViewModel ViewModel { get; set; }

        [Inject]
        public ErrorService ErrorService { get; set; }

        [Inject]
        public ProjectState ProjectState { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(continueOnCapturedContext: true);
            await SearchAsync();

            // The current project is cleared only after the search has completed, so components
            // that read ProjectState see no selected project while the list is shown.
            this.ProjectState.CurrentProject = null;
        }
    }

    public partial class ProjectSearchPageViewModel : SearchPageViewModelBase<ProjectOverviewViewModel>
    {
        private readonly IProjectInfoSource projectListSource;
        private readonly IPermissionChecker permissions;
        private readonly Uri baseUri;

        private bool isCardView = false;

        public int PageSize { get; } = 16;
        public bool IsPageable { get; } = false;

        public bool IsCardView
        {
            get
            {
                return isCardView;
            }
            set
            {
                this.isCardView = value;
            }
        }
        public bool CanCreateProject { get; }
        public bool CanEditProject { get; }

        protected override async Task<IEnumerable<ProjectOverviewViewModel>> GetUnfilteredItemsAsync()
        {
            // The whole list is awaited before any mapping takes place, so an empty source simply
            // gives an empty sequence.
            IList<ProjectInfo> result = await projectListSource.FindAll();

            // OrderBy is deferred, so mapping and sorting run when the caller enumerates the
            // result. Sorting uses the default string comparer on Title, which places null titles
            // first.
            return result.Select(MapForDisplay).OrderBy(p => p.DisplayName);
        }
    }
}
