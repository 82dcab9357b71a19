namespace WELSAVEL.R2S.Model.Client.Components;

public partial class SaveMetadataFilterPresetDialog
{
    /// <summary>
    /// Closes the dialog without asking.
    /// </summary>
    public void ForceClose()
    {
        IsVisible = false;
        StateHasChanged();
    }
}
