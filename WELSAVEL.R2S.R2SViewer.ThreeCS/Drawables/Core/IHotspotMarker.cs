/*
 * Exposes a hotspot marker's scene object alongside drawing, pointer interaction and async
 * disposal.
 */
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

public interface IHotspotMarker : IDrawable, IPointerInteractive, IAsyncDisposable
{
    IObject3D HotspotMarker { get; }
}
