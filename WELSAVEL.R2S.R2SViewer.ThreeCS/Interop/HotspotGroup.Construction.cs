/*
 * The constructor is private, so only the class itself builds groups, passing the interop to its
 * base.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class HotspotGroup
    {
        private HotspotGroup(R2SViewerInterop r2sViewerInterop)
            : base(r2sViewerInterop)
        {
        }
    }
}
