/*
 * A two-list picker built from two Telerik grids: the left one lists Items minus SelectedItems,
 * and the right one lists SelectedItems. Rows highlighted in either grid are held in
 * SourceGridSelectedItems or DestinationGridSelectedItems. A button or a row double-click hands
 * that set to SelectItems or DeselectItems. Those methods rebuild SelectedItems, raise
 * SelectedItemsChanged, and tell any cascading EditContext that the ValidateFor field changed.
 * Validation-state events from that context set IsValid, which switches the container class
 * between valid and invalid. Both grids start sorted ascending by DisplayField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WELSAVEL.R2S.Core.Client.Localisation;

namespace WELSAVEL.R2S.Core.Client.Components
{
    public class MultiSelector<TItem> : ComponentBase
    {
        [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

        [CascadingParameter]
        public EditContext CurrentEditContext { get; set; }

        /// <summary>
        /// Only CurrentEditContext_OnValidationStateChanged changes this, and only when ValidateFor
        /// is set. It is read during rendering, so the class follows the value from the next
        /// render.
        /// </summary>
        public bool IsValid { get; set; } = true; // Default to true, can be set by form context or updated dynamically

        /// <summary>
        /// Filled by the reference captures in BuildRenderTree once the grids render.
        /// </summary>
        TelerikGrid<TItem> SourceItemsGrid { get; set; }
        TelerikGrid<TItem> SelectedItemsGrid { get; set; }

        [Parameter]
        [EditorRequired]
        public string Id { get; set; }

        [Parameter]
        [EditorRequired]
        public string DisplayField { get; set; }

        [Parameter]
        [EditorRequired]
        public IEnumerable<TItem> Items { get; set; }

        [Parameter]
        public IEnumerable<TItem> SelectedItems { get; set; }

        [Parameter]
        public EventCallback<IEnumerable<TItem>> SelectedItemsChanged { get; set; }

        [Parameter]
        public Expression<Func<Object>> ValidateFor { get; set; }

        [Parameter]
        public string Height { get; set; } = "250px";

        /// <summary>
        /// Recomputed on every read, so the left grid always reflects the current SelectedItems.
        /// For example, Items [A,B,C] and SelectedItems [B] give [A,C]. Except uses default
        /// equality and returns distinct items.
        /// </summary>
        public IEnumerable<TItem> SourceItems => SelectedItems == null ? Items : Items.Except(SelectedItems);
        /// <summary>
        /// These two highlight sets are bound two-way to the grids by hand through the
        /// SelectedItems and SelectedItemsChanged parameters. They are reset to empty after each
        /// move.
        /// </summary>
        public IEnumerable<TItem> SourceGridSelectedItems { get; set; } = new List<TItem>();
        public IEnumerable<TItem> DestinationGridSelectedItems { get; set; } = new List<TItem>();

        #region Lifecycle

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // The component can be used outside a form; without a cascading context, IsValid stays
            // true.
            if (CurrentEditContext != null)
            {
                CurrentEditContext.OnValidationStateChanged += CurrentEditContext_OnValidationStateChanged;
            }
        }
        #endregion Lifecycle

        #region Rendering

        /// <summary>
        /// Sequence numbers are fixed literals per position, which Blazor's render-tree diffing
        /// relies on, so new frames need new unique numbers rather than renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Id);
            // For example, an invalid state renders the class "row multi-select invalid".
            builder.AddAttribute(2, "class", "row multi-select " + (IsValid ? "valid" : "invalid"));

            // Available items
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col source-grid-container-div");
            builder.OpenComponent<TelerikGrid<TItem>>(5);
            builder.AddComponentParameter(6, "Data", SourceItems);
            builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(8, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(9, "RowDraggable", false);
            // The handler ignores the event args and moves the whole highlighted source set, not
            // just the clicked row.
            builder.AddComponentParameter(10, "OnRowDoubleClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, SelectItems));
            builder.AddComponentParameter(11, "Height", Height);
            builder.AddComponentParameter(12, "Sortable", true);
            builder.AddComponentParameter(13, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<TItem>>(this, OnStateInitHandler));
            builder.AddComponentParameter(14, "SelectedItems", SourceGridSelectedItems);
            builder.AddComponentParameter(15, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TItem>>(this, value => SourceGridSelectedItems = value));
            // A single column shows DisplayField; its own filtering is turned off even though the
            // grid has a filter menu mode.
            builder.AddAttribute(16, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(17);
                columns.AddComponentParameter(18, "Title", Loc["Available"].Value);
                columns.AddComponentParameter(19, "Field", DisplayField);
                columns.AddComponentParameter(20, "Filterable", false);
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(21, grid => SourceItemsGrid = (TelerikGrid<TItem>)grid);
            builder.CloseComponent();
            builder.CloseElement();
            // This is whitespace markup between the grid and button blocks.
            builder.AddMarkupContent(22, "\r\n    ");

            // Select / deselect buttons
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "multi-select-buttons");
            builder.OpenElement(25, "div");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "mb-3");
            builder.OpenElement(28, "a");
            builder.AddAttribute(29, "class", "btn btn-dark btn-outline-light select-button");
            builder.AddAttribute(30, "role", "button");
            // The click handler moves highlighted source items into SelectedItems.
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectItems));
            builder.AddAttribute(32, "data-bs-toggle", "tooltip");
            builder.AddAttribute(33, "title", Loc["SelectHighlightedItems"].Value);
            builder.AddMarkupContent(34, "<i class=\"fa fa-fw fa-angle-right\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n            ");
            builder.OpenElement(36, "div");
            builder.OpenElement(37, "a");
            builder.AddAttribute(38, "class", "btn btn-dark btn-outline-light deselect-button");
            builder.AddAttribute(39, "role", "button");
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeselectItems));
            builder.AddAttribute(41, "data-bs-toggle", "tooltip");
            builder.AddAttribute(42, "title", Loc["RemoveHighlightedItems"].Value);
            builder.AddMarkupContent(43, "<i class=\"fa fa-fw fa-angle-left\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n    ");

            // Selected items
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col selected-grid-container-div");
            builder.OpenComponent<TelerikGrid<TItem>>(47);
            // SelectedItems can be null here before anything is chosen; the NoDataTemplate below
            // supplies the text for an empty grid.
            builder.AddComponentParameter(48, "Data", SelectedItems);
            builder.AddComponentParameter(49, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(50, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(51, "RowDraggable", false);
            builder.AddComponentParameter(52, "OnRowDoubleClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, DeselectItems));
            builder.AddComponentParameter(53, "Height", Height);
            builder.AddComponentParameter(54, "Sortable", true);
            builder.AddComponentParameter(55, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<TItem>>(this, OnStateInitHandler));
            builder.AddComponentParameter(56, "SelectedItems", DestinationGridSelectedItems);
            builder.AddComponentParameter(57, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TItem>>(this, value => DestinationGridSelectedItems = value));
            builder.AddAttribute(58, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(59);
                columns.AddComponentParameter(60, "Title", Loc["Selected"].Value);
                columns.AddComponentParameter(61, "Field", DisplayField);
                columns.AddComponentParameter(62, "Filterable", false);
                columns.CloseComponent();
            }));
            builder.AddAttribute(63, "NoDataTemplate", (RenderFragment)(noData =>
            {
                noData.AddContent(64, Loc["NothingSelected"].Value);
            }));
            builder.AddComponentReferenceCapture(65, grid => SelectedItemsGrid = (TelerikGrid<TItem>)grid);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        #endregion Rendering

        #region Public Methods

        /// <summary>
        /// Moves selected source items to selected items section
        /// </summary>
        /// <returns></returns>
        public async Task SelectItems()
        {
            // A null list is replaced by an empty one so that Union has a source.
            if (SelectedItems == null) SelectedItems = new List<TItem>();
            // Union keeps the existing order and drops duplicates, e.g. [B] ∪ [A,B] gives [B,A].
            // ToList materialises the result so it does not depend on the highlight set that gets
            // cleared below.
            SelectedItems = SelectedItems.Union(SourceGridSelectedItems).ToList();
            // The parent is notified before the highlight is cleared, so the callback runs with
            // the source highlight still set.
            await NotifySelectedItemsChanged();
            SourceGridSelectedItems = new List<TItem>();
        }

        /// <summary>
        /// Moves selected destination items to source items section
        /// </summary>
        /// <returns></returns>
        public async Task DeselectItems()
        {
            // With no selection there is nothing to move back.
            if (SelectedItems == null) return;
            // For example, [A,B,C] minus highlighted [B] gives [A,C], and those rows reappear in
            // the left grid through SourceItems.
            SelectedItems = SelectedItems.Except(DestinationGridSelectedItems).ToList();
            await NotifySelectedItemsChanged();
            DestinationGridSelectedItems = new List<TItem>();
        }
        #endregion Public Methods

        #region Methods

        /// <summary>
        /// Shared by both move methods; it pushes the new list to the parent and then triggers
        /// field-level validation.
        /// </summary>
        private async Task NotifySelectedItemsChanged()
        {
            await SelectedItemsChanged.InvokeAsync(SelectedItems);

            if (CurrentEditContext is not null && ValidateFor is not null)
                CurrentEditContext.NotifyFieldChanged(CurrentEditContext.Field((ValidateFor.Body as MemberExpression)?.Member.Name));
        }

        /// <summary>
        /// Used as OnStateInit for both grids so each starts sorted ascending by the displayed
        /// field.
        /// </summary>
        private void OnStateInitHandler(GridStateEventArgs<TItem> args)
        {
            var state = new GridState<TItem>
            {
                SortDescriptors = new List<SortDescriptor>
                        {
                            new SortDescriptor { Member = DisplayField, SortDirection = ListSortDirection.Ascending }
                        }
            };
            args.GridState = state;
        }

        private void CurrentEditContext_OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e)
        {
            if (ValidateFor is null) return;
            // IsValid becomes true only when the edit context holds no validation messages for the
            // ValidateFor field.
            IsValid = !CurrentEditContext.GetValidationMessages(ValidateFor).Any();
        }
        #endregion Methods
    }
}
