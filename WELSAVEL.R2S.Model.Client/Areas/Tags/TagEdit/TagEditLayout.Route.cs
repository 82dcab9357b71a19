/*
 * Reads the id of the tag being edited from the current address.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit
{
    public partial class TagEditLayout
    {
        private const string TagsSegment = "tags";

        /// <summary>
        /// Reads the tag from the address "model/projects/{UrlSlug}/tags/{TagId}/edit/..."; a new tag has none.
        /// </summary>
        private TagId? GetTagIdFromRoute()
        {
            // The query and fragment are removed first, and empty segments are dropped.
            var segments = NavigationManager.ToBaseRelativePath(NavigationManager.Uri).Split('?', '#')[0]
                .Split('/', StringSplitOptions.RemoveEmptyEntries);
            var index = Array.IndexOf(segments, TagsSegment);

            // For example, "model/projects/p/tags/42/edit" gives 42, while "tags/new" or an
            // address without "tags" gives null.
            return index >= 0 && index + 1 < segments.Length && int.TryParse(segments[index + 1], out var id)
                ? new TagId(id)
                : null;
        }
    }
}
