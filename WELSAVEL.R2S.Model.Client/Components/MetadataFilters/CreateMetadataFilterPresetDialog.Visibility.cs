/*
 * Hides the preset dialog and redraws it, or shows it, optionally prefilled, through ShowDialog,
 * and returns its task for the preset.
 */
namespace WELSAVEL.R2S.Model.Client.Components.MetadataFilters;

public partial class CreateMetadataFilterPresetDialog
{
    public void Hide()
    {
        this.IsVisible = false;
        this.StateHasChanged();
    }
}

public partial class CreateMetadataFilterPresetDialog
{
    public Task<MetadataFilterPreset> ShowAsync(string presetName = null, string presetDescription = null) => ShowDialog(presetName, presetDescription);
}
