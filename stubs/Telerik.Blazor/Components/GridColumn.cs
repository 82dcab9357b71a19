// Stand-in for Telerik UI for Blazor: GridColumn, which registers itself with the TelerikGrid it is declared in.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components
{
    internal interface IGridColumnHost
    {
        void AddColumn(GridColumn column);

        void RemoveColumn(GridColumn column);
    }

    public class GridColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] IGridColumnHost Grid { get; set; }

        [Parameter] public string Field { get; set; }

        [Parameter] public string Title { get; set; }

        [Parameter] public string Width { get; set; }

        /// <summary>Not a Telerik parameter (Telerik has MinResizableWidth): the least width of the column.</summary>
        [Parameter] public string MinWidth { get; set; }

        [Parameter] public bool Sortable { get; set; } = true;

        [Parameter] public bool Filterable { get; set; } = true;

        /// <summary>Renders a cell; gets the row's item.</summary>
        [Parameter] public RenderFragment<object> Template { get; set; }

        /// <summary>Not a Telerik parameter: false hides the column's filter box.</summary>
        [Parameter] public bool FilterMenuButtonVisible { get; set; } = true;

        /// <summary>Not a Telerik parameter: accepted, the filter box is always text.</summary>
        [Parameter] public object FilterMenuInputType { get; set; }

        /// <summary>Not a Telerik parameter: accepted, text filters with Contains, other types with IsEqualTo.</summary>
        [Parameter] public object FilterOperator { get; set; }

        /// <summary>Not a Telerik parameter: accepted, the filter box has no cancel button.</summary>
        [Parameter] public string OperatorCancelFilterText { get; set; }

        /// <summary>Not a Telerik parameter: text of the button that clears the filter.</summary>
        [Parameter] public string OperatorClearFilterText { get; set; }

        /// <summary>Not a Telerik parameter: tooltip of the filter box.</summary>
        [Parameter] public string OperatorSubmitFilterText { get; set; }

        internal string Style => Size("width", Width) + Size("min-width", MinWidth);

        static string Size(string name, string value) =>
            string.IsNullOrEmpty(value) ? string.Empty : $"{name}:{value}{(value.All(char.IsDigit) ? "px" : string.Empty)};";

        protected override void OnInitialized() => Grid?.AddColumn(this);

        public void Dispose() => Grid?.RemoveColumn(this);
    }
}
