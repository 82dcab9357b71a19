/*
 * The constructor is private, so only the class itself creates instances, handing the viewer
 * interop to its base.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

public partial class AssetHotspot2D
{
    private AssetHotspot2D(R2SViewerInterop r2sViewerInterop)
        : base(r2sViewerInterop)
    {
    }
}
