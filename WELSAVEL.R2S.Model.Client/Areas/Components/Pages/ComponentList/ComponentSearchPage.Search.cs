/*
 * Runs the component search with the error service reporting any failure. Sets the breadcrumbs to
 * the project first, then the components page as the current one.
 */
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList
{
    public partial class ComponentSearchPage
    {
        private Task SearchAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);

        private void BuildBreadcrumbs()
        {
            BreadcrumbItems = new List<BreadcrumbItem>
            {
                ProjectPage.GetBreadcrumb(UrlSlug),
                new(ModelClientStrings.Components, null, BreadcrumbItem.CurrentPage),
            };
        }
    }
}
