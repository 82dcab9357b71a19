
/*
 * Describes a node in a checkable dataset tree: it links to its parent and child items, and
 * exposes checked and indeterminate states, display details and expansion.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public interface IDatasetTreeItem
{
    IDatasetTreeItem? ParentTreeItem { get; set; }

    int Id { get; }

    bool IsIndeterminate { get; }

    bool IsChecked { get; }

    void SetValue(bool value);

    void ValueChanged(bool value);

    string? Name { get; }

    string? TreeDisplayName { get; }

    string? IconClass { get; }

    int? FillColour { get; }

    bool Expanded { get; set; }

    bool HasChildren { get; }

    bool CanCheck { get; }

    IList<IDatasetTreeItem>? Items { get; set; }

    int Count { get;  }
}
