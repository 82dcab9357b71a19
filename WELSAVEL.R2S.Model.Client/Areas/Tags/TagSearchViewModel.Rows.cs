/*
 * Sets up the tag search page and turns each tag into a row built from the current project's
 * settings.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagSearchViewModel
{
    public TagSearchViewModel(IPermissionChecker permissions, ProjectTagDatasetIconCache projectTagDatasetIconCache)
    {
        this.permissions = permissions;
        this.projectTagDatasetIconCache = projectTagDatasetIconCache;
        // Read once when the view model is built; nothing here recomputes CanEdit if permissions
        // change later.
        CanEdit = permissions.HasPermission(Permission.ManageTags);
    }

    private TagRowViewModel MapToItem(Tag tag) =>
        new(tag, ProjectTagDatasetIconCache.TagDatasetLookup, Project.UrlSlug, Project.DefaultDisplayMeasurementUnit);
}
