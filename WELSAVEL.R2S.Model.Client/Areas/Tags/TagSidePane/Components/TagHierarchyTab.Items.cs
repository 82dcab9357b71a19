using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags.Interface;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagHierarchyTab
    {
        /// <summary>
        /// Expands the tag and the tags above it.
        /// </summary>
        private void ExpandTag(TagId tagId)
        {
            TagId? current = tagId;
            while (current is not null)
            {
                var item = Items.FirstOrDefault(x => x.TagId == current);
                // Stops at a missing item or at one already expanded. Ancestors above an expanded
                // item are left as they are.
                if (item is null || item.IsExpanded)
                {
                    break;
                }

                item.IsExpanded = true;
                current = item.ParentTagId;
            }
        }

        /// <summary>
        /// The children to show when there are too many: the page of them around the tag to offset to (the first page when there is none).
        /// </summary>
        private IEnumerable<ITagHierarchyItem> GetOffsetOfTags<T>(IList<T> children, TagId? parentTagId, TagId? tagToOffsetTo)
            where T : ITagHierarchyItem
        {
            var index = tagToOffsetTo is null ? -1 : children.ToList().FindIndex(x => x.TagId == tagToOffsetTo);
            // With 200 shown and 500 children: index 300 gives start min(200, 300) = 200, so items
            // 200–399. Index 480 gives min(380, 300) = 300, the last 200. Index −1 gives 0.
            var start = Math.Max(0, Math.Min(index - (maxChildrenToShow / 2), children.Count - maxChildrenToShow));

            return children.Skip(start).Take(maxChildrenToShow).Cast<ITagHierarchyItem>();
        }
    }
}
