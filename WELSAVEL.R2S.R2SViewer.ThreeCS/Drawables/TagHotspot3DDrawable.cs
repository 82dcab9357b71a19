/*
 * Places a tag hotspot's marker object into a ThreeCS scene, removes it again, and routes pointer
 * and activation events to the hotspot's 3D object and to the viewer. On enter, the pointer event
 * is marked handled, the hotspot reacts and the viewer is then told. On exit, the same two calls
 * run but the event is not marked handled. Press and click can first deselect the viewer's tags,
 * so that step runs before this hotspot reacts.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using System;
using System.Numerics;
using System.Threading.Tasks;
using ThreeCS;
using ThreeCS.MathD;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
  public partial class TagHotspot3DDrawable : IPointerInteractive, IHotspotMarker, IDrawable, IAsyncDisposable
  {
    public IId Id { get; }
    public TagId? TagId { get; }
    public TagHotspotId? TagHotspotId { get; }

    public Layer Layer { get; }
    public TagHotspot TagHotspot { get; }
    public Three Three { get; }


    public IObject3D HotspotMarker { get; }

    /// <summary>
    /// Only stores the given values; it creates no scene object and adds nothing to any scene.
    /// </summary>
    public TagHotspot3DDrawable (IId id, TagId? tagId, TagHotspotId? tagHotspotId, Layer layer, TagHotspot tagHotspot, Three three)
    {
      this.Id = id;
      this.TagId = tagId;
      this.TagHotspotId = tagHotspotId;
      this.Layer = layer;
      this.TagHotspot = tagHotspot;
      this.Three = three;
    }

    public async Task AddToScene (global::ThreeCS.Scene targetScene)
    {
      await targetScene.Add(this.HotspotMarker);
    }

    /// <summary>
    /// Skips the removal when the marker is null.
    /// </summary>
    public async Task RemoveFromScene (global::ThreeCS.Scene scene)
    {
      if (this.HotspotMarker != null)
      {
        await scene.Remove(this.HotspotMarker);
      }
    }

    public async Task ClearSelected ()
    {
      await this.TagHotspot3D.ClearSelected();
    }

    public async ValueTask DisposeAsync ()
    {
      // Dispose TagHotspot3D
      await this.TagHotspot3D.DisposeAsync();
    }

    /// <summary>
    /// Runs the same hotspot click as a pointer click, but deselects no other tags and notifies the
    /// viewer of nothing.
    /// </summary>
    public Task OnActive (IViewer viewer)
    {
      return this.TagHotspot3D.OnClick().AsTask();
    }

    /// <summary>
    /// With deselectOtherTags set to false, the tags already selected in the viewer stay selected.
    /// </summary>
    public async Task OnClick (IViewer viewer, PointerInteractionEventArgs eventArgs, bool deselectOtherTags = true)
    {
      if (deselectOtherTags)
      {
        await viewer.DeselectTags();
      }
      await this.TagHotspot3D.OnClick();
    }
    public async Task OnEnter (IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
      eventArgs.IsHandled = true;

      await this.TagHotspot3D.OnEnter();
      await viewer.OnTagHotspotMouseEnter(eventArgs);
    }

    public async Task OnExit (IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
      await this.TagHotspot3D.OnExit();
      await viewer.OnTagHotspotMouseExit(eventArgs);
    }

    /// <summary>
    /// Unlike OnClick, a press always deselects tags and reports the hotspot model to the viewer
    /// before the hotspot reacts.
    /// </summary>
    public async Task OnPress (IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
      eventArgs.IsHandled = true;
      await viewer.DeselectTags();
      await viewer.NotifyHotspotClick(this.TagHotspot);
      await this.TagHotspot3D.OnClick();
    }

    /// <summary>
    /// A release needs no action, so this returns an already completed task.
    /// </summary>
    public async Task OnRelease (IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
      await Task.CompletedTask;
    }
  }
}
