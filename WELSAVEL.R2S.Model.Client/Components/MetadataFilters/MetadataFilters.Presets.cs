/*
 * Decides when the preset shown can be saved, sets up the choices of the filters, and redraws when
 * the quick search changes.
 */
namespace WELSAVEL.R2S.Model.Client.Components.MetadataFilters;

public partial class MetadataFilters
{
    /// <summary>
    /// The shown preset can be saved when its filters have been changed.
    /// </summary>
    bool CanSaveMetadataFilterPreset() =>
        QuickSearchState is not null
        && QuickSearchState.HasMetadataFilterPreset
        && QuickSearchState.MetadataFilterPresetHasChanges
        && CanCreateMetadataFilterPreset();

    protected override void OnInitialized()
    {
        // These three choices map to the nullable values null, true and false, so "Any" means no
        // position filter.
        WithPositionOptions = new List<Option>
        {
            new() { Text = Loc["Any"], Value = null },
            new() { Text = Loc["Yes"], Value = true },
            new() { Text = Loc["No"], Value = false }
        };
        RelativeDateFilterPeriods = new List<RelativeDateFilterPeriod>();
    }

    void ClearMetadataFilterPreset() => QuickSearchState!.ClearMetadataFilterPreset();

    /// <summary>
    /// InvokeAsync queues the redraw on the component's dispatcher, whichever thread raised the
    /// event.
    /// </summary>
    void QuicksearchHasChanged(object? sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);
}
