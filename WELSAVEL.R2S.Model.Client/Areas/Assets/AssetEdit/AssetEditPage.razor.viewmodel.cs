/*
 * Injects the view model that holds the page's state.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit;

public partial class AssetEditPage
{
    [Inject]
    public AssetEditViewModel ViewModel { get; set; } = null!;
}
