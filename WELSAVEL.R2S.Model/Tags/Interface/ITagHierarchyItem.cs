/*
 * Describes a tag tree node: its parent link, name, child count, and flags for whether its
 * children are loaded and expanded.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Tags.Interface
{
    public interface ITagHierarchyItem
    {
        TagId? ParentTagId { get; set; }
        TagId? TagId { get; set; }
        string Name { get; set; }
        int? ChildCount { get; set; }
        bool HasChildren { get; }
        TagId? Id { get; }
        bool AreChildrenLoaded { get; set; }
        bool IsExpanded { get; set; }
    }

}
