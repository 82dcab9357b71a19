using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System.Collections.Generic;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public partial class LayerVisibility
{
    public LayerVisibility(Layer layer)
    {
        this.layer = layer;
        Layer = layer;
        // A new layer is visible to no camera until one is enabled for it.
        cameras = new Dictionary<IR2SCamera, bool>();
    }

    /// <summary>
    /// Whether the layer is visible to a camera; a camera sees no layer until one is enabled for it.
    /// </summary>
    public bool IsVisible(IR2SCamera camera)
    {
        // An unknown camera counts as not seeing the layer.
        return cameras.TryGetValue(camera, out var isVisible) && isVisible;
    }
}
