namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetSettingsEditPage
{
    /// <summary>
    /// The error has been shown; the form stays as the user left it, to be saved again.
    /// </summary>
    private void OnSaveError(Exception exception) => StateHasChanged();
}
