/*
 * Builds the project list's view models. The page view model reads the ManageProjects permission
 * once, and each project row gets the base address and that edit right. Search text is matched
 * against each project's display name.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectList
{
    using WELSAVEL.R2S.Core.Client.Contexts;
    using WELSAVEL.R2S.Core.DataTransfer.Security;
    using WELSAVEL.R2S.Model.Source;
    using Microsoft.AspNetCore.Components;

    public partial class ProjectOverviewViewModel
    {
        public ProjectOverviewViewModel(ProjectInfo projectInfo, Uri baseUri, bool canEdit)
        {
            this.projectInfo = projectInfo;
            this.baseUri = baseUri;
            CanEdit = canEdit;
        }
    }

    public partial class ProjectSearchPageViewModel
    {
        public ProjectSearchPageViewModel(IProjectInfoSource projectListSource, IPermissionChecker permissions, NavigationManager navigationManager)
        {
            this.projectListSource = projectListSource;
            this.permissions = permissions;
            // Kept for the rows, which receive it through MapForDisplay.
            baseUri = new Uri(navigationManager.BaseUri);
            CanCreateProject = permissions.HasPermission(Permission.ManageProjects);
            // Creating and editing projects both depend on ManageProjects.
            CanEditProject = CanCreateProject;
            RefreshPageTitle();
        }

        protected override string GetPageTitle() => ModelClientStrings.Projects;

        /// <summary>
        /// A null match function gives a null predicate.
        /// </summary>
        protected override Func<ProjectOverviewViewModel, bool>? GetSearchCriteriaPredicate(Func<string?, bool>? matchesFunc) =>
            matchesFunc is null ? null : project => matchesFunc(project.DisplayName);

        private ProjectOverviewViewModel MapForDisplay(ProjectInfo projectInfo) => new(projectInfo, baseUri, CanEditProject);
    }
}
