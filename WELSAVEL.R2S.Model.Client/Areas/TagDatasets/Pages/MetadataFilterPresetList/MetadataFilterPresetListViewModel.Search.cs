/*
 * Builds the filter preset list view model from a permission checker, and supplies its page title
 * and search predicate.
 */
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

public partial class MetadataFilterPresetViewModel
{
    public MetadataFilterPresetViewModel(IPermissionChecker permissions)
    {
        this.permissions = permissions;
    }

    protected override string GetPageTitle() => ModelClientStrings.FilterPresets;

    /// <summary>
    /// With no match function there is no predicate. Otherwise a preset matches when its name or
    /// its description matches.
    /// </summary>
    protected override Func<MetadataFilterPresetOverviewViewModel, bool>? GetSearchCriteriaPredicate(Func<string?, bool>? matchesFunc) =>
        matchesFunc is null ? null : preset => matchesFunc(preset.Name) || matchesFunc(preset.Description);
}
