/*
 * Builds the tag dataset search view model, with its title, its search predicate and the row made
 * for each dataset.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList;

public partial class TagDatasetSearchViewModel
{
    public TagDatasetSearchViewModel(ProjectTagDatasetIconCache projectTagDatasetIconCache, IPermissionChecker permissions)
    {
        this.projectTagDatasetIconCache = projectTagDatasetIconCache;
        this.permissions = permissions;
    }

    protected override string GetPageTitle() => ModelClientStrings.TagDatasets;

    /// <summary>
    /// With no match function there is no predicate. Otherwise a dataset matches on its display
    /// name or its description.
    /// </summary>
    protected override Func<TagDatasetOverviewViewModel, bool>? GetSearchCriteriaPredicate(Func<string?, bool>? matchesFunc) =>
        matchesFunc is null ? null : dataset => matchesFunc(dataset.DisplayName) || matchesFunc(dataset.Description);

    /// <summary>
    /// Each row's links use the slug of this view model's project.
    /// </summary>
    private TagDatasetOverviewViewModel CreateOverviewViewModel(TagDataset tagDataset) => new(tagDataset, project.UrlSlug);
}
