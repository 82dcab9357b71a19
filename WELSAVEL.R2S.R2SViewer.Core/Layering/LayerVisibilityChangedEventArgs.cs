/*
 * Reports one layer's new visibility on one camera, raised by the layer manager after each update.
 */
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public partial class LayerVisibilityChangedEventArgs : EventArgs
{
    private readonly bool isEnabled;
    private readonly Layer layer;
    private readonly IR2SCamera camera;

    public bool IsEnabled { get; }
    public Layer Layer { get; }
    public IR2SCamera Camera { get; }
}
