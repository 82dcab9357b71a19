/*
 * Constructors of a tag breadcrumb item, either from a tag or from a hierarchy navigation item
 * together with its display state.
 */
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client;

public partial class TagBreadcrumbItem
{
    public TagBreadcrumbItem()
    {
    }

    public TagBreadcrumbItem(Tag tag)
    {
        Name = tag.Name;
        TagId = tag.TagId;
    }

    public TagBreadcrumbItem(string name, TagHierarchyNavigationItem? item, bool isActive, int count, int level, string? icon)
    {
        Name = name;
        // A null item, or an item without a tag, leaves TagId null.
        TagId = item?.Tag?.TagId;
        IsActive = isActive;
        Count = count;
        Level = level;
        Icon = icon;
    }

    public bool IsActive { get; set; }

    public int Count { get; set; }

    public int Level { get; set; }

    public string? Icon { get; set; }
}
