/*
 * Renders a side drawer of dataset filters: a "Has Position" radio group, one
 * MetadataFilterControl for each metadata filter held in the injected QuickSearchState, and
 * buttons for saving the filters as a preset. The drawer's visibility follows whether DatasetState
 * has the UserDefined metadata type active, and the close button deactivates that type. Every
 * filter edit is written straight into the QuickSearchState objects through value-changed
 * callbacks, then FiltersChanged resets the dataset and notifies the quick search state. Relative
 * date periods are fetched from the cascaded project after the first render and are passed only to
 * date-time filters. Saving either opens the create-preset dialog, reached through a captured
 * component reference, or saves the loaded preset through the project, and both paths record the
 * resulting preset back into QuickSearchState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.QuickSearch;
using WELSAVEL.R2S.Model.Client.Contexts;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.MetadataFilters;

public partial class MetadataFilters : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Added as a bare attribute on each element this component emits, and appended inside the raw
    /// markup strings too, so the component's scoped CSS selectors match them.
    /// </summary>
    private const string CssScope = "b-ps8y35z24u";

    /// <summary>
    /// Cascaded from an ancestor. It supplies the relative date periods and the preset save call,
    /// and preset creation is disabled while it is null.
    /// </summary>
    [CascadingParameter]
    public Project? CurrentProject { get; set; }

    /// <summary>
    /// Preset creation is enabled only when this is set and its HasTsmViewNavLink is true.
    /// </summary>
    [Parameter, EditorRequired]
    public ProjectActiveTab? ProjectActiveTab { get; set; }

    /// <summary>
    /// Holds the filters, the WithPosition choice and the loaded preset that this drawer edits.
    /// Rendering dereferences it with the null-forgiving operator, so it must be injected.
    /// </summary>
    [Inject]
    internal QuickSearchState? QuickSearchState { get; set; }

    [Inject]
    public IDatasetState? DatasetState { get; set; }

    [Inject]
    public virtual IFeatureFlags? Features { get; set; }

    [Inject]
    public SecurityContext? Security { get; set; }

    [Inject]
    public ErrorService? ErrorService { get; set; }

    /// <summary>
    /// Set by the reference capture at the end of BuildRenderTree. It stays null until the first
    /// render has run, so the dialog can only be opened after that.
    /// </summary>
    public CreateMetadataFilterPresetDialog? CreateMetadataFilterPresetDialog { get; set; }

    /// <summary>
    /// Assigned only in OnAfterRenderAsync on the first render. Date-time filters are given
    /// whatever this holds at render time.
    /// </summary>
    private IList<RelativeDateFilterPeriod> RelativeDateFilterPeriods { get; set; }

    /// <summary>
    /// Evaluates to false when DatasetState is missing. The drawer is always rendered and only
    /// hidden through the hidden attribute, so its child controls stay in the tree while it is
    /// closed.
    /// </summary>
    public bool IsVisible => DatasetState?.IsActive(MetadataType.UserDefined) ?? false;
    
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>
    /// Items for the Has Position radio group. Each Option pairs a label with the nullable bool
    /// that is written to QuickSearchState.WithPosition.
    /// </summary>
    private IList<Option> WithPositionOptions { get; set; }

    /// <summary>
    /// The integer first argument of each builder call is a sequence number that Blazor uses to
    /// diff renders. Each number belongs to a call site, which is why every loop iteration reuses
    /// 86 to 99, and the numbers must stay constant for a given call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "drawer d-flex flex-column");
        // True hides the whole drawer, including the preset buttons, without removing it from the
        // tree.
        builder.AddAttribute(2, "hidden", !IsVisible);
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "title-box mx-4 d-flex justify-content-between");
        builder.AddAttribute(6, CssScope);
        builder.OpenElement(7, "h4");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, (string)Loc["Filters"]);
        builder.CloseElement();
        builder.OpenElement(11, "i");
        builder.AddAttribute(12, "id", "CloseFilterPanelButton");
        builder.AddAttribute(13, "class", "fa-solid fa-arrow-left close-button");
        builder.AddAttribute(14, "title", ModelClientStrings.HideTheDatasetFiltersPanel);
        // Clicking the arrow runs Close, which hides the drawer by deactivating the UserDefined
        // type.
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(16, "type", "button");
        builder.AddAttribute(17, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "a");
        builder.AddAttribute(20, "id", "ClearFiltersButton");
        builder.AddAttribute(21, "class", "align-self-end clear-button");
        builder.AddAttribute(22, "title", ModelClientStrings.ClearTheFiltersForTheDataset);
        // Runs ClearFilters, which empties every metadata filter and detaches any loaded preset.
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
        builder.AddAttribute(24, "type", "button");
        builder.AddAttribute(25, CssScope);
        builder.AddContent(26, "Clear");
        builder.CloseElement();

        builder.AddMarkupContent(27, "<hr class=\"splitter mx-4\" " + CssScope + ">");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "filter-container flex-grow-1");
        builder.AddAttribute(30, CssScope);
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "d-flex flex-column filters-area-wrapper");
        builder.AddAttribute(33, CssScope);
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "filters-wrapper flex-grow-1 position-relative");
        builder.AddAttribute(36, CssScope);

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "mx-4 my-3");
        builder.AddAttribute(39, CssScope);
        builder.OpenElement(40, "button");
        builder.AddAttribute(41, "class", "accordion-button");
        builder.AddAttribute(42, "type", "button");
        builder.AddAttribute(43, "data-bs-toggle", "collapse");
        builder.AddAttribute(44, "data-bs-target", "#collapsibleDetailsSection");
        builder.AddAttribute(45, "aria-expanded", "true");
        builder.AddAttribute(46, "aria-controls", "collapsibleSection");
        builder.AddAttribute(47, CssScope);
        builder.OpenElement(48, "h5");
        builder.AddAttribute(49, "class", "mb-0");
        builder.AddAttribute(50, CssScope);
        builder.AddContent(51, ModelClientStrings.Details);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "collapse show");
        builder.AddAttribute(55, "id", "collapsibleDetailsSection");
        builder.AddAttribute(56, CssScope);
        builder.AddMarkupContent(57, "<label class=\"form-label\" " + CssScope + ">Has Position</label>");
        // ValueChanged writes the selection into QuickSearchState.WithPosition, and OnChange then
        // runs FiltersChanged so the dataset is reset for the new choice. ValueExpression points
        // Telerik's binding at the same property.
        builder.OpenComponent<TelerikRadioGroup<Option, bool?>>(58);
        builder.AddComponentParameter(59, "OnChange", EventCallback.Factory.Create<object>(this, FiltersChanged));
        builder.AddComponentParameter(60, "Data", (IEnumerable<Option>)WithPositionOptions);
        builder.AddComponentParameter(61, "Layout", RadioGroupLayout.Vertical);
        builder.AddComponentParameter(62, "Value", QuickSearchState!.WithPosition);
        builder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => QuickSearchState.WithPosition = value));
        builder.AddComponentParameter(64, "ValueExpression", (Expression<Func<bool?>>)(() => QuickSearchState.WithPosition));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(65, "<hr class=\"splitter mx-4\" " + CssScope + ">");

        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "mx-4 pt-3");
        builder.AddAttribute(68, CssScope);
        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "class", "accordion-button");
        builder.AddAttribute(71, "type", "button");
        builder.AddAttribute(72, "data-bs-toggle", "collapse");
        builder.AddAttribute(73, "data-bs-target", "#collapsibleDataFieldsSection");
        builder.AddAttribute(74, "aria-expanded", "true");
        builder.AddAttribute(75, "aria-controls", "collapsibleSection");
        builder.AddAttribute(76, CssScope);
        builder.OpenElement(77, "h5");
        builder.AddAttribute(78, "class", "mb-0");
        builder.AddAttribute(79, CssScope);
        builder.AddContent(80, ModelClientStrings.DataFields);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "collapse show");
        builder.AddAttribute(84, "id", "collapsibleDataFieldsSection");
        builder.AddAttribute(85, CssScope);

        // When there are no metadata filters, a placeholder with a search icon is shown instead of
        // the controls.
        if (QuickSearchState.MetadataFilters.Any())
        {
            // Sorting by field name keeps the controls in alphabetical order. Each control's
            // callbacks capture its own filter object, so edits mutate that object inside
            // QuickSearchState in place.
            foreach (var filter in QuickSearchState.MetadataFilters.OrderBy(f => f.MetadataDetail.Name))
            {
                builder.OpenComponent<MetadataFilterControl>(86);
                builder.AddComponentParameter(87, "MetadataType", filter.MetadataDetail.MetadataType);
                builder.AddComponentParameter(88, "Name", filter.MetadataDetail.Name);
                // Passed as a plain Action, so the child calls FiltersChanged directly whenever
                // the filter changes.
                builder.AddComponentParameter(89, "Changed", (Action)FiltersChanged);
                builder.AddComponentParameter(90, "TagDatasetMetadataSchemaIds", filter.MetadataDetail.TagDatasetMetadataSchemaIds);
                // Only DateTime filters get the project's relative periods. Every other type gets
                // a fresh empty list on each render.
                builder.AddComponentParameter(91, "RelativeDateFilterPeriods",
                    filter.MetadataDetail.MetadataType == MetadataType.DateTime
                        ? RelativeDateFilterPeriods
                        : Enumerable.Empty<RelativeDateFilterPeriod>().ToList());
                builder.AddComponentParameter(92, "Value", (object)filter.Value);
                builder.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<object>(this, value => filter.Value = value));
                builder.AddComponentParameter(94, "Value2", (object)filter.Value2);
                builder.AddComponentParameter(95, "Value2Changed", EventCallback.Factory.Create<object>(this, value => filter.Value2 = value));
                builder.AddComponentParameter(96, "DataFilterOperator", filter.Operator);
                builder.AddComponentParameter(97, "DataFilterOperatorChanged", EventCallback.Factory.Create<DataFilterOperator>(this, value => filter.Operator = value));
                builder.AddComponentParameter(98, "DateTimeMetadataFilterProperties", filter.DateTimeMetadataFilterProperties);
                builder.AddComponentParameter(99, "DateTimeMetadataFilterPropertiesChanged", EventCallback.Factory.Create<DateTimeMetadataFilterProperties>(this, value => filter.DateTimeMetadataFilterProperties = value));
                builder.CloseComponent();
            }
        }
        else
        {
            builder.OpenComponent<DataPlaceholder>(100);
            builder.AddComponentParameter(101, "Icon", "fa-magnifying-glass");
            builder.AddComponentParameter(102, "Text", (string)Loc["NoMatchingMetadataFields"]);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Preset buttons appear only with the ManageMetadataFilterPresets permission. With a
        // preset loaded they offer Save Changes plus Save Copy, and without one they offer a
        // single Save Filter Preset button.
        if (Security!.HasPermission(Permission.ManageMetadataFilterPresets))
        {
            if (QuickSearchState.HasMetadataFilterPreset)
            {
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "d-flex justify-content-end mx-3 my-3 gap-3");
                builder.AddAttribute(105, CssScope);
                builder.OpenElement(106, "button");
                builder.AddAttribute(107, "disabled", !CanSaveMetadataFilterPreset());
                builder.AddAttribute(108, "class", "btn btn-primary");
                builder.AddAttribute(109, "id", "SaveChangesMetadataFilterPreset");
                builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveMetadataFilterPresetAsync));
                builder.AddAttribute(111, CssScope);
                builder.AddContent(112, ModelClientStrings.SaveChanges);
                builder.CloseElement();
                builder.OpenElement(114, "button");
                // Save Copy uses the same create dialog as a new preset, with the loaded preset's
                // name and description prefilled.
                builder.AddAttribute(115, "disabled", !CanCreateMetadataFilterPreset());
                builder.AddAttribute(116, "class", "btn btn-secondary");
                builder.AddAttribute(117, "id", "SaveCopyMetadataFilterPreset");
                builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowCreateMetadataFilterPresetDialogAsync));
                builder.AddAttribute(119, CssScope);
                builder.AddContent(120, ModelClientStrings.SaveCopy);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "d-flex justify-content-end mx-3 my-3");
                builder.AddAttribute(123, CssScope);
                builder.OpenElement(124, "button");
                builder.AddAttribute(125, "disabled", !CanCreateMetadataFilterPreset());
                builder.AddAttribute(126, "class", "btn btn-primary");
                builder.AddAttribute(127, "id", "SaveMetadataFilterPreset");
                builder.AddAttribute(128, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowCreateMetadataFilterPresetDialogAsync));
                builder.AddAttribute(129, CssScope);
                builder.AddContent(130, ModelClientStrings.SaveFilterPreset);
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes the outer drawer div, so the dialog below sits outside the hidden drawer.
        builder.CloseElement();

        // The dialog receives a new list of the active filters, the dataset ids and WithPosition
        // on every render, so it always sees the current selection.
        builder.OpenComponent<CreateMetadataFilterPresetDialog>(132);
        builder.AddComponentParameter(133, "Filters", (IList<MetadataFilter>)QuickSearchState.ActiveMetadataFilters.ToList());
        builder.AddComponentParameter(134, "TagDatasetIds", QuickSearchState.TagDatasetIds);
        builder.AddComponentParameter(135, "WithPosition", QuickSearchState.WithPosition);
        builder.AddComponentReferenceCapture(136, component => CreateMetadataFilterPresetDialog = (CreateMetadataFilterPresetDialog)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs after rendering, so the first render has already passed unloaded periods to the date
    /// controls. No re-render is requested here, so the loaded periods reach the controls on the
    /// next render.
    /// </summary>
    protected async override Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            RelativeDateFilterPeriods = (await CurrentProject!.RelativeDateFilterPeriods.GetRelativeDateFilterPeriods()).ToList();

            // Guarded by firstRender, so the handler is attached only once per component instance.
            QuickSearchState!.QuickSearchChanged += QuicksearchHasChanged;
        }
    }
    
    void Close()
    {
        // Deactivating UserDefined makes IsVisible false, and the explicit re-render then applies
        // the hidden attribute.
        DatasetState!.Deactivate(MetadataType.UserDefined);
        StateHasChanged();
    }

    void FiltersChanged()
    {
        // The dataset is reset before the quick search state is notified of the new filters, and
        // the re-render then refreshes the controls and button states.
        DatasetState!.OnDatasetReset();
        QuickSearchState!.OnFiltersChanged();

        StateHasChanged();
    }

    void ClearFilters()
    {
        // A new list replaces the old one rather than clearing it in place, so the filter objects
        // captured by the old callbacks are no longer part of the state.
        QuickSearchState!.MetadataFilters = new List<MetadataFilter>();

        // Detaching the preset means the buttons show Save Filter Preset again after clearing.
        ClearMetadataFilterPreset();

        // Resets the dataset and re-renders for the now empty filter set.
        FiltersChanged();
    }

    bool CanCreateMetadataFilterPreset()
    {
        // Every condition must hold. For example, a user with the permission still gets a disabled
        // button while the quick search state is invalid or the active tab has no TSM view link.
        return QuickSearchState != null
               && QuickSearchState.IsValid
               && Security!.HasPermission(Permission.ManageMetadataFilterPresets)
               && ProjectActiveTab is not null
               && ProjectActiveTab.HasTsmViewNavLink
               && CurrentProject is not null;
    }

    async Task ShowCreateMetadataFilterPresetDialogAsync()
    {
        // The dialog flow runs through ErrorService.WithErrorHandlingAsync rather than directly
        // from the click handler.
        await ErrorService!.WithErrorHandlingAsync(ShowCreateMetadataFilterPresetDialog);
    }

    async Task ShowCreateMetadataFilterPresetDialog()
    {
        MetadataFilterPreset metadataFilterPreset;

        // The ?. operators pass the loaded preset's name and description when there is one, and
        // null for both when there is none.
        metadataFilterPreset = await CreateMetadataFilterPresetDialog!.ShowAsync(QuickSearchState!.MetadataFilterPreset?.Name, QuickSearchState.MetadataFilterPreset?.Description);

        // The returned preset becomes the loaded one and is marked current. Its
        // MetadataFilterPresetId is read with Value, so it must be set once the dialog returns.
        QuickSearchState.SetMetadataFilterPreset(metadataFilterPreset);
        QuickSearchState.IsMetadataFilterPresetOutOfDate = false;
        QuickSearchState.OnPresetSaved(metadataFilterPreset.MetadataFilterPresetId!.Value);

        StateHasChanged();
    }

    async Task SaveMetadataFilterPresetAsync()
    {
        await ErrorService!.WithErrorHandlingAsync(SaveMetadataFilterPreset);

        // Re-renders after the wrapped save returns, so the buttons reflect the updated preset
        // state.
        StateHasChanged();
    }

    async Task SaveMetadataFilterPreset()
    {
        // Needs a loaded preset, as the null-forgiving operator shows. The Save Changes button
        // that leads here is rendered only when HasMetadataFilterPreset is true.
        var saveResult = await CurrentProject!.MetadataFilterPresets.SaveMetadataFilterPreset(QuickSearchState!.MetadataFilterPreset!);

        // Stores the returned preset the same way the dialog path does: it becomes the loaded
        // preset, is marked current, and its id is passed to OnPresetSaved.
        QuickSearchState.SetMetadataFilterPreset(saveResult);
        QuickSearchState.IsMetadataFilterPresetOutOfDate = false;
        QuickSearchState.OnPresetSaved(saveResult.MetadataFilterPresetId!.Value);
    }

    /// <summary>
    /// One radio item: Text is the label and Value is the nullable bool assigned to WithPosition
    /// when it is selected.
    /// </summary>
    private sealed class Option
    {
        public string Text { get; set; }
        public bool? Value { get; set; }
    }
}
