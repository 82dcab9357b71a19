/*
 * Blazor code-behind for a metadata filter input whose operator, first and second values and
 * date-time settings are each bound two-way with the parent through a matching callback. Each
 * handler first compares the incoming value with the current one and does nothing when they match,
 * so a repeated event raises no callbacks. On a change it stores the value, awaits the binding
 * callback so the parent's copy is updated first, and then, in most handlers, calls the Changed
 * action so the parent can react to the new filter state.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class MetadataFilterControl
{
    [Parameter, EditorRequired]
    public string Name { get; set; }

    /// <summary>
    /// Type de métadonnée associé au contrôle.
    /// </summary>
    [Parameter]
    public MetadataType MetadataType { get; set; } = MetadataType.None;

    /// <summary>
    /// L'opérateur de filtre choisi dans la liste déroulante
    /// </summary>
    [Parameter]
    public DataFilterOperator DataFilterOperator { get; set; }

    /// <summary>
    /// La première valeur saisie par l'utilisateur dans le filtre.
    /// </summary>
    [Parameter]
    public object Value { get; set; }

    /// <summary>
    /// La deuxième valeur saisie par l'utilisateur dans le filtre.
    /// </summary>
    [Parameter]
    public object Value2 { get; set; }

    [Parameter, EditorRequired]
    public List<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds { get; set; }

    [Parameter]
    public EventCallback<object> ValueChanged { get; set; }

    [Parameter]
    public EventCallback<object> Value2Changed { get; set; }

    [Parameter]
    public EventCallback<DataFilterOperator> DataFilterOperatorChanged { get; set; }

    [Parameter]
    public IList<RelativeDateFilterPeriod> RelativeDateFilterPeriods { get; set; }

    [Parameter]
    public EventCallback<DateTimeMetadataFilterProperties> DateTimeMetadataFilterPropertiesChanged { get; set; }

    [Parameter]
    public DateTimeMetadataFilterProperties DateTimeMetadataFilterProperties { get; set; }

    [Parameter, EditorRequired]
    public Action Changed { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>
    /// Changed is called only after the parent's bound operator has been updated by the awaited
    /// callback, so the parent sees the new operator when it reacts.
    /// </summary>
    protected async Task OperatorValueChanged(DataFilterOperator op)
    {
        if (DataFilterOperator != op)
        {
            DataFilterOperator = op;
            await DataFilterOperatorChanged.InvokeAsync(op);
            Changed?.Invoke();
        }
    }

    protected async Task OnRelativePeriodChange(int? op)
    {
        // The nullable int converts directly to the nullable period id: null stays null and, for
        // example, 3 becomes the id with numeric value 3. Properties must already be set, since
        // they are read without a null check.
        RelativeDateFilterPeriodId? periodId = (RelativeDateFilterPeriodId?)op;
        if (DateTimeMetadataFilterProperties.RelativeDateFilterPeriodId != periodId)
        {
            DateTimeMetadataFilterProperties.RelativeDateFilterPeriodId = periodId;
            await DateTimeMetadataFilterPropertiesChanged.InvokeAsync(DateTimeMetadataFilterProperties);
        }
    }

    /// <summary>
    /// Unlike the period selection handler, toggling relative mode also calls Changed, because it
    /// switches between relative and absolute date filtering.
    /// </summary>
    public async Task OnIsRelativePeriodChange(bool op)
    {
        if (DateTimeMetadataFilterProperties.IsRelativePeriod != op)
        {
            DateTimeMetadataFilterProperties.IsRelativePeriod = op;
            // Leaving relative mode clears the period so no earlier period is kept alongside an
            // absolute date range.
            if (!DateTimeMetadataFilterProperties.IsRelativePeriod)
            {
                DateTimeMetadataFilterProperties.RelativeDateFilterPeriodId = null;
            }
            await DateTimeMetadataFilterPropertiesChanged.InvokeAsync(DateTimeMetadataFilterProperties);
            Changed?.Invoke();
        }
    }

    protected async Task OnValue2Change(object o)
    {
        // Values are typed as object, so this check compares references: two separately boxed
        // equal numbers count as different and still raise the callbacks.
        if (Value2 != o)
        {
            Value2 = o;
            await Value2Changed.InvokeAsync(o);

            // Changed is called directly here, so this handler expects the parent to have set it.
            Changed();
        }
    }

    protected async Task OnValueChange(object o)
    {
        if (Value != o)
        {
            Value = o;
            await ValueChanged.InvokeAsync(o);
            Changed();
        }
    }

    /// <summary>
    /// Updates the value and its binding like OnValueChange but does not call Changed.
    /// </summary>
    protected async Task OnEnterKeyPressed(object o)
    {
        if (Value != o)
        {
            Value = o;
            await ValueChanged.InvokeAsync(o);
        }
    }
}
