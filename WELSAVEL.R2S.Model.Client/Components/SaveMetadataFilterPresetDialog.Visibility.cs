namespace WELSAVEL.R2S.Model.Client.Components;

public partial class SaveMetadataFilterPresetDialog
{
    /// <summary>
    /// Closes the dialog without asking.
    /// </summary>
    public void ForceClose()
    {
        // Skips the checks in Accept. Accept itself ends here after saving.
        IsVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// Opens the dialog with the name and description it was given.
    /// </summary>
    public void Show()
    {
        IsVisible = true;
        StateHasChanged();
    }
}
