/*
 * The constructor is private, so only the class creates markers, handing the viewer interop to its
 * base.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class TagHotspot3D
    {
        private TagHotspot3D(R2SViewerInterop r2sViewerInterop)
            : base(r2sViewerInterop)
        {
        }
    }
}
