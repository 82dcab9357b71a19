/*
 * Holds four on/off settings for a modal mode. ModalManager exposes the top set on its stack as
 * the active options.
 */
namespace WELSAVEL.R2S.Model.Client.Components.Modality;

public sealed class ModalOptions
{
    private bool assetChip;
    private bool assetHotspotNavigation;
    private bool toggleTagPanel;
    private bool viewModeSwitcher;

    public bool AssetChip { get; set; }
    public bool AssetHotspotNavigation { get; set; }
    public bool ToggleTagPanel { get; set; }
    public bool ViewModeSwitcher { get; set; }
}
