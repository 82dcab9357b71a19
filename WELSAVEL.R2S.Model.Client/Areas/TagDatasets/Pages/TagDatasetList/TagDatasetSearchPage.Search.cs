/*
 * Runs the tag dataset search through the error service. Builds a two-step breadcrumb: project
 * home, then the list itself as the current page, with no link.
 */
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList;

public partial class TagDatasetSearchPage
{
    private Task SearchAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);

    private void BuildBreadcrumbs()
    {
        BreadcrumbItems = new List<BreadcrumbItem>
        {
            ProjectPage.GetBreadcrumb(UrlSlug),
            new(ModelClientStrings.TagDatasets, null, BreadcrumbItem.CurrentPage),
        };
    }
}
