/*
 * Draws a measurement point as a blue sphere mesh tagged for pointer identification and keeps it
 * sized to the view's zoom. DrawSphere builds a new material, sphere and mesh, then tags the mesh
 * with the measurement id, layer and marker number. UpdateAsync removes any existing mesh from
 * TargetScene, rebuilds it, places it at DisplayPosition and adds it back. Projection markers and
 * the 2D subclass are rescaled by SetScale, and DrawAsync repeats that only when the view changed.
 * SetScale dereferences the mesh, so DrawSphere must have run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

using ThreeCS;
using ThreeCS.Core;
using ThreeCS.Geometries;
using ThreeCS.Materials;
using ThreeCS.Objects;
using ThreeCS.Setters;


namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementPointMarkerDrawable : IDrawable, IUpdateable
{
    private readonly IMeasurement measurementPoint;
    private readonly Layer layer;
    private readonly bool isProjection;
    private readonly int markerNumber;

    /// <summary>
    /// Zoom and position at the last SetScale. Both are null until then, so the first DrawAsync
    /// always rescales eligible markers.
    /// </summary>
    double? lastZoom;
    Vector3D? lastPosition;

    private double opacity = 1;
    private double colour = 0x0000ff; // blue
    private Mesh? markupPointMarker;

    public abstract double GetZoomScale(double distance, double zoom);

    protected ThreeViewer Viewer { get; private set; }
    public new Vector3D Position { get; set; }
    public Vector3D DisplayPosition { get; private set; }
    public Vector2D PanAndTilt { get; set; }

    public Three Three { get; }

    public R2SScene Scene { get; }

    protected void AddedToScene(Three three, Scene scene)
    {
    }

    protected void RemovedFromScene(Three three, Scene scene)
    {
    }

    private async Task AddToThreeScene(Scene targetScene)
    {
        await targetScene.Add(markupPointMarker);
    }

    /// <summary>
    /// Subclasses supply the sphere radius, which may differ for projection markers.
    /// </summary>
    protected abstract float GetRadius(bool isProjection);

    public abstract Scene TargetScene { get; }

    public async Task DrawSphere()
    {
        var markupPointMarkerMaterial = await MeshBasicMaterial.CreateAsync(Three, colour, null, Blending.Normal, false, true, opacity, Side.Front, false);
        // Sphere with 24 width and 12 height segments.
        var markupPointMarkerGeometry = await SphereGeometry.CreateAsync(Three, GetRadius(isProjection), 24, 12);

        markupPointMarker = await Mesh.CreateAsync(Three, markupPointMarkerGeometry, markupPointMarkerMaterial);

        var pointerInteractiveIdentifier = new PointerInteractiveIdentifier(measurementPoint.Id, layer, "MeasurementPoint", markerNumber);
        await Three.SetAsync(markupPointMarker.Reference, "pointerInteractiveIdentifier", pointerInteractiveIdentifier);

        // Puts the mesh on exactly one layer, the numeric value of the Layer enum.
        markupPointMarker.Layers.Set((int)layer);
    }

    public async Task UpdateAsync()
    {
        // After the old mesh is removed it is replaced, so the scene never keeps a stale copy.
        if (this.markupPointMarker != null)
            await RemoveFromThreeScene(TargetScene);

        await DrawSphere();

        // DrawSphere has just assigned the mesh, so it is non-null here.
        markupPointMarker!.SetPosition(DisplayPosition);
        await AddToThreeScene(TargetScene);

        // Other markers keep the fresh mesh's default scale.
        if (isProjection || this is MeasurementPointMarker2DDrawable)
        {
            await SetScale();
        }
    }

    private async Task RemoveFromThreeScene(Scene scene)
    {
        await scene.Remove(markupPointMarker);
    }

    public async Task SetScale()
    {
        // Recorded so DrawAsync can detect later zoom or camera moves.
        lastZoom = Viewer.View.Zoom;
        lastPosition = Viewer.View.Position;

        var scale = Viewer.View.GetZoomScale();
        await markupPointMarker!.SetScale(scale);
    }

    public async Task DrawAsync(IView view)
    {
        // An unchanged view does no work, while any zoom or position change rescales eligible
        // markers.
        if (lastZoom != view.Zoom || lastPosition != view.Position)
        {
            if (isProjection || this is MeasurementPointMarker2DDrawable)
            {
                await SetScale();
            }
        }
    }
}
