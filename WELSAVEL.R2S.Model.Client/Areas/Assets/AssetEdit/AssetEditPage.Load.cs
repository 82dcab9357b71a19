namespace WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit;

public partial class AssetEditPage
{
    [Inject]
    protected ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; } = null!;

    /// <summary>
    /// Loads the project's asset classes, which the form offers, once.
    /// </summary>
    private Task EnsureAssetsLoadedAsync() => ProjectAssetClassIconCache.Initialize(CurrentProject);

    /// <summary>
    /// Load errors are reported through ErrorService instead of escaping from parameter handling.
    /// </summary>
    private Task LoadOrCreateEntityAsync() => ErrorService.WithErrorHandlingAsync(ViewModel.LoadOrCreateEntityAsync);
}
