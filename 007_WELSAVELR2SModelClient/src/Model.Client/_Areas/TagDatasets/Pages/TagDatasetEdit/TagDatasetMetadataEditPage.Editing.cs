namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetMetadataEditPage
{
    /// <summary>
    /// Locks the page while a change is being saved.
    /// </summary>
    private void PreventEditing()
    {
        CanEdit = false;
        StateHasChanged();
    }

    private void AllowEditing()
    {
        CanEdit = true;
        StateHasChanged();
    }

    private Task LoadMetadataAsync() => FetchData(true);

    private Task RefreshSchemaListAsync()
    {
        StateHasChanged();
        return Task.CompletedTask;
    }

    private void Toast(string message) => NotificationReference.ShowSuccess(message);
}
