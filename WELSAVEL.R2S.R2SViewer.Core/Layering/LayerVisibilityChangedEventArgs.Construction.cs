/*
 * Event data telling which layer was switched on or off for which camera, kept in fields and in
 * matching properties.
 */
using WELSAVEL.R2S.R2SViewer.Core.Cameras;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public partial class LayerVisibilityChangedEventArgs
{
    public LayerVisibilityChangedEventArgs(IR2SCamera camera, Layer layer, bool isEnabled)
    {
        this.camera = camera;
        this.layer = layer;
        this.isEnabled = isEnabled;
        Camera = camera;
        Layer = layer;
        IsEnabled = isEnabled;
    }
}
