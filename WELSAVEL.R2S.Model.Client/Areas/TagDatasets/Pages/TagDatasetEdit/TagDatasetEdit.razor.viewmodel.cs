namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditTabPage
{
    private bool isViewModelReady;

    [Inject]
    public TagDatasetEditViewModel ViewModel { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // OnViewModelReady runs at most once per component instance, on the first parameter set
        // after the entity has been loaded or created.
        if (!isViewModelReady && ViewModel.HasCreatedOrLoadedEntity)
        {
            isViewModelReady = true;
            await OnViewModelReady();
        }
    }

    /// <summary>
    /// Runs once the dataset of the page has been loaded or created.
    /// </summary>
    protected virtual Task OnViewModelReady() => Task.CompletedTask;
}
