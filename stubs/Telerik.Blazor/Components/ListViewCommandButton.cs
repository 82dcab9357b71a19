// Stand-in for Telerik UI for Blazor: ListViewCommandButton, a button sending Add, Edit, Save, Cancel or Delete to its TelerikListView.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    internal interface IListViewCommandHost
    {
        Task ExecuteAsync(string command, ListViewItemContext context);
    }

    internal sealed record ListViewItemContext(object Item, bool IsNew);

    public class ListViewCommandButton : ComponentBase
    {
        [CascadingParameter] IListViewCommandHost ListView { get; set; }

        [CascadingParameter] ListViewItemContext ItemContext { get; set; }

        /// <summary>Add, Edit, Save, Cancel or Delete.</summary>
        [Parameter] public string Command { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            // Adds Bootstrap's btn and btn-sm classes beside k-button; Telerik's own command
            // button renders only its Telerik button classes, not these.
            builder.AddAttribute(2, "class", $"k-button btn btn-sm {Class}");
            builder.AddAttribute(3, "disabled", !Enabled);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => ListView?.ExecuteAsync(Command, ItemContext) ?? Task.CompletedTask));
            builder.AddContent(5, ChildContent);
            builder.CloseElement();
        }
    }
}
