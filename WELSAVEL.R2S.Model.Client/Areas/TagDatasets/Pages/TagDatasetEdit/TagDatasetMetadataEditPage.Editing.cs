namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetMetadataEditPage
{
    /// <summary>
    /// Locks the page while a change is being saved.
    /// </summary>
    private void PreventEditing()
    {
        // Sets the flag and re-renders straight away, so the controls are disabled while the
        // awaited work runs.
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

    /// <summary>
    /// Loads the fields once the page has rendered the container they are shown in; parameters set before that find
    /// no container to load into.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Loads only on the first render; ResetSchemaListAsync also loads at most once unless
        // forced.
        if (firstRender)
        {
            await ResetSchemaListAsync();
        }
    }

    /// <summary>
    /// The fields can be changed once the dataset is loaded, by users who may edit it.
    /// </summary>
    protected override Task OnViewModelReady()
    {
        // Editing stays off until the dataset is loaded, even for users with permission.
        CanEdit = ViewModel.CanEdit;
        return Task.CompletedTask;
    }
}
