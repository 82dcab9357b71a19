// Stand-in for Telerik UI for Blazor: TreeViewBinding, the field names (and item template) a TelerikTreeView reads its items with.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components
{
    internal interface ITreeViewBindingHost
    {
        void AddBinding(TreeViewBinding binding);
    }

    public class TreeViewBinding : ComponentBase
    {
        [CascadingParameter] ITreeViewBindingHost TreeView { get; set; }

        /// <summary>The depth this binding is for; -1 for every depth without its own.</summary>
        [Parameter] public int Level { get; set; } = -1;

        [Parameter] public string TextField { get; set; } = "Text";

        [Parameter] public string IdField { get; set; } = "Id";

        [Parameter] public string ParentIdField { get; set; } = "ParentId";

        [Parameter] public string ItemsField { get; set; } = "Items";

        [Parameter] public string HasChildrenField { get; set; } = "HasChildren";

        [Parameter] public RenderFragment<object> ItemTemplate { get; set; }

        protected override void OnInitialized() => TreeView?.AddBinding(this);
    }
}
