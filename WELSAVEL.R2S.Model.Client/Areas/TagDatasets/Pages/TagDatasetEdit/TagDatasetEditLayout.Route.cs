/*
 * Reads the project slug and the tag dataset id from the current address, and builds the layout's
 * breadcrumb trail back to the project's tag dataset list.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditLayout
{
    private const string TagDatasetsSegment = "tags";

    [CascadingParameter]
    public Project? CurrentProject { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// The ! asserts that a slug is present.
    /// </summary>
    private UrlSlug GetUrlSlugFromRoute() => NavigationManager.GetUrlSlugFromRoute()!;

    /// <summary>
    /// Reads the tag dataset from the address ".../integrate/datasets/tags/{TagDatasetId}/...".
    /// </summary>
    private TagDatasetId? GetTagDatasetIdFromRoute()
    {
        // The query and fragment are cut off before splitting, so ".../tags/12?tab=x" ends in
        // "tags", "12". Empty entries from doubled or trailing slashes are dropped.
        var segments = NavigationManager.ToBaseRelativePath(NavigationManager.Uri).Split('?', '#')[0]
            .Split('/', StringSplitOptions.RemoveEmptyEntries);
        // Only the first "tags" segment counts.
        var index = Array.IndexOf(segments, TagDatasetsSegment);

        // Gives null when there is no "tags" segment, nothing after it, or a non-number after it
        // such as "new".
        return index >= 0 && index + 1 < segments.Length && int.TryParse(segments[index + 1], out var id)
            ? new TagDatasetId(id)
            : null;
    }

    private void BuildBreadcrumbs()
    {
        // A single step labelled through the localiser, linking to the dataset list.
        BreadcrumbItems = new List<BreadcrumbItem>
        {
            new(Loc[nameof(ModelClientStrings.TagDataset)], ModelRoutes.GetTagDatasetsRoute(UrlSlug))
        };
    }
}
