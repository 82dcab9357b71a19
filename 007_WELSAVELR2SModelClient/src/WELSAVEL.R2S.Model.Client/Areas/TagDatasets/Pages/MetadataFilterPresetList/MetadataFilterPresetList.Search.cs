namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

public partial class MetadataFilterPresetSearchPage
{
    private Task SearchAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);
}
