/*
 * Exposes a held ThreeCS layers object through the core viewer's camera layers interface.
 */
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras
{
    internal partial class R2SLayersAdapter : WELSAVEL.R2S.R2SViewer.Core.Cameras.IR2SLayers
    {
        private readonly ILayers layers;

        public ILayers Layers => layers;
    }
}
