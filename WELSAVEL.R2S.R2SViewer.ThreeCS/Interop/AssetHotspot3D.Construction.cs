/*
 * The constructor is private, so only the class makes instances; the viewer interop goes to the
 * base.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class AssetHotspot3D
    {
        private AssetHotspot3D(R2SViewerInterop r2sViewerInterop)
            : base(r2sViewerInterop)
        {
        }
    }
}
