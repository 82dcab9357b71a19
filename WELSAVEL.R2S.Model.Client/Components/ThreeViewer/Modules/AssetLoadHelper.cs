/*
 * Holds one static flag that latches: once it is set true, later assignments of false leave it
 * true.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public static class AssetLoadHelper
{
    static bool hasAssetFailedToLoad = false;

    public static bool HasAssetFailedToLoad
    {
        get => hasAssetFailedToLoad;
        // Assignment ORs with the current value, so true then false still gives true; nothing here
        // can reset it to false.
        set => hasAssetFailedToLoad = value || hasAssetFailedToLoad;
    }
}
