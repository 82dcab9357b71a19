/*
 * Adapts a ThreeCS layers object for a camera's layers property, forwarding each enable, disable,
 * set and toggle call unchanged to the wrapped object and returning its task where it has one.
 */
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras
{
    internal partial class R2SLayersAdapter
    {
        public R2SLayersAdapter(ILayers layers)
        {
            this.layers = layers;
        }

        public Task EnableAll() => layers.EnableAll();

        public Task DisableAll() => layers.DisableAll();

        public Task Enable(int layer) => layers.Enable(layer);

        public Task Disable(int layer) => layers.Disable(layer);

        public void Set(int layer) => layers.Set(layer);

        public Task Toggle(int layer) => layers.Toggle(layer);
    }
}
