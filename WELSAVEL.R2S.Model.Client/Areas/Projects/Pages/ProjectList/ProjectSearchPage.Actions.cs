/*
 * Handles the project list page's actions. It runs the search with errors reported by the error
 * service, and switches between the card and grid views. It navigates to a project or its edit
 * page, and starts the grid sorted by display name in ascending order. The view model part
 * supplies the grid's localised column titles.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectList
{
    using Telerik.Blazor.Components;
    using Telerik.DataSource;

    public partial class ProjectSearchPage
    {
        private Task SearchAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);

        private void ToggleView() => ViewModel.IsCardView = !ViewModel.IsCardView;

        private void OpenItem(string url) => NavigationManager.NavigateTo(url);

        private void EditProject(string url) => NavigationManager.NavigateTo(url);

        /// <summary>
        /// The grid starts with the projects sorted by name.
        /// </summary>
        private void SetInitialGridState(GridStateEventArgs<ProjectOverviewViewModel> args)
        {
            // The grid may pass no state yet, so one is made here for the sort to be set on.
            args.GridState ??= new GridState<ProjectOverviewViewModel>();
            args.GridState.SortDescriptors = new List<SortDescriptor>
            {
                new(nameof(ProjectOverviewViewModel.DisplayName), ListSortDirection.Ascending),
            };
        }
    }

    public partial class ProjectSearchPageViewModel
    {
        public string NameColumnTitle => ModelClientStrings.ProjectTitle;

        public string DateModifiedColumnTitle => ModelClientStrings.DateModified;

        public string ModifiedByColumnTitle => ModelClientStrings.ModifiedBy;
    }
}
