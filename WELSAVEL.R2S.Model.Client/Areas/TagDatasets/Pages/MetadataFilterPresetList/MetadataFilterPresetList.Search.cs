namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

public partial class MetadataFilterPresetSearchPage
{
    /// <summary>
    /// Runs the view model's search through the error service instead of calling it directly.
    /// </summary>
    private Task SearchAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);

    /// <summary>
    /// Points the list at the presets of the page's project.
    /// </summary>
    private Task LoadMetadataFilterPresetsAsync()
    {
        // The ! only silences the compiler; a missing cascaded project still fails here.
        ViewModel.MetadataFilterPresetSource = CurrentProject!.MetadataFilterPresets;
        return Task.CompletedTask;
    }
}
