/*
 * Connects a tag hotspot's interop marker to its drawable: the constructor keeps the marker as
 * both TagHotspot3D and HotspotMarker, scene add, scene remove and click forward to AddToScene,
 * RemoveFromScene and OnPress, and mouse down and mouse move do nothing.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using System.Drawing;
using System.Numerics;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
  public partial class TagHotspot3DDrawable
  {
    /// <summary>
    /// The drawable's id is the hotspot's own id when it has one, otherwise the tag id; the cast to
    /// IId gives both branches of the conditional one type.
    /// </summary>
    public TagHotspot3DDrawable (Three three, Layer layer, TagHotspot tagHotspot, TagHotspot3D tagHotspot3D)
      : this(tagHotspot.TagHotspotId != null ? (IId)tagHotspot.TagHotspotId : tagHotspot.TagId, tagHotspot.TagId, tagHotspot.TagHotspotId, layer, tagHotspot, three)
    {
      this.TagHotspot3D = tagHotspot3D;
      this.HotspotMarker = tagHotspot3D;
    }

    public TagHotspot3D TagHotspot3D { get; }

    public Task AddToThreeScene (Scene targetScene) => this.AddToScene(targetScene);

    public Task RemoveFromThreeScene (Scene scene) => this.RemoveFromScene(scene);

    public Task OnClicked (IViewer viewer, PointerInteractionEventArgs eventArgs) => this.OnPress(viewer, eventArgs);

    public Task OnMouseDown (Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    public Task OnMouseMove (Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;
  }
}
