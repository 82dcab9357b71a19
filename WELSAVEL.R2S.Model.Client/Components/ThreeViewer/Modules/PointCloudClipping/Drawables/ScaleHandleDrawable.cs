/*
 * Draws one clipping-box handle as a sphere in a Three scene and turns pointer drags on it into
 * changes of the box's width, depth or height on the shared PointCloudClippingEngine. Hovering
 * selects the handle and redraws it fully opaque. A mouse-down on a selected handle snapshots the
 * box and sets the engine's IsDragActive flag; move events read that flag, enter and exit events
 * are ignored while it is set, and a click clears it. Moving or redrawing always replaces the
 * mesh: the old one is removed, a new one is built and then added.
 */
#nullable disable
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.Drawables;

internal class ScaleHandleDrawable : IDrawable, IPointerInteractive
{
    private readonly PointCloudClippingEngine pointCloudClippingEngine;
    private Mesh sphere;
    private bool isAddedToScene;
    private ScaleHandleId resourceId;
    /// <summary>
    /// Null until MoveAsync or SetPosition runs; DrawSphere reads Point!.Value, so a Redraw before
    /// the first move throws.
    /// </summary>
    private Vector3D? point;
    private int colour;
    private float opacity;
    /// <summary>
    /// Marks the handle on the minus side of its axis; it flips the sign of both the size change
    /// and the centre shift in OnMouseMove.
    /// </summary>
    private bool isNegativeHandle;
    private bool selected;
    private readonly Scene targetScene;
    private readonly Three three;

    /// <summary>
    /// Box state captured at mouse-down. Every move is measured from this snapshot rather than from
    /// the previous move, so changes don't pile up across events.
    /// </summary>
    private Vector3D dragStartCenter;
    private double dragStartWidth;
    private double dragStartDepth;
    private double dragStartHeight;
    private SphericalCoordinate? dragStartSphericalCoordinate;

    internal ScaleHandleId ResourceId => this.resourceId;
    internal Vector3D? Point => this.point;
    internal int Colour => this.colour;
    internal float Opacity => this.opacity;
    internal bool IsNegativeHandle => this.isNegativeHandle;
    internal bool Selected
    {
        get => this.selected;
        set => this.selected = value;
    }
    internal Scene TargetScene => this.targetScene;
    internal Three Three => this.three;
    public IId Id { get; }
    public Layer Layer { get; }

    internal ScaleHandleDrawable(PointCloudClippingEngine pointCloudClippingEngine, ScaleHandleId resourceId, int colour, float opacity, bool isNegativeHandle, Scene targetScene, Three three)
    {
        this.pointCloudClippingEngine = pointCloudClippingEngine;
        this.resourceId = resourceId;
        this.colour = colour;
        this.opacity = opacity;
        this.isNegativeHandle = isNegativeHandle;
        this.targetScene = targetScene;
        this.three = three;
        Id = resourceId;
        Layer = Layer.ThreeContent;
    }

    /// <summary>
    /// The older name of <see cref="MoveAsync"/>.
    /// </summary>
    internal ValueTask SetPosition(Vector3D point) => MoveAsync(point);

    private async Task DrawSphere()
    {
        // The mesh is rebuilt each time because colour, opacity and radius are baked in when it is
        // created.
        this.sphere = await this.GetSphere(this.Colour, this.Opacity, this.Point!.Value);
        PointerInteractiveIdentifier pointerInteractiveId = new PointerInteractiveIdentifier(this.ResourceId, Layer.ThreeContent,
            nameof(ScaleHandleDrawable));
        // Tags the mesh with this handle's id and layer so that pointer hits on it can be routed
        // back to this handle.
        await this.Three.SetAsync(this.sphere.Reference, "pointerInteractiveIdentifier", pointerInteractiveId);
    }

    private async Task<Mesh> GetSphere(int colour, double opacity, Vector3D point1)
    {
        // A selected handle is drawn at opacity 1 whatever opacity was given to the constructor.
        double opacity1 = this.Selected ? 1f : opacity;
        MeshBasicMaterial meshBasicMaterial = await MeshBasicMaterial.CreateAsync(this.Three, colour, opacity: opacity1,
            transparent: true);
        // The radius is 3% of the box's mean side, e.g. sides 10, 20 and 30 give a mean of 20 and
        // a radius of 0.6, so handles scale with the box on the next redraw.
        double z = 0.03 * (this.pointCloudClippingEngine.Width +
               this.pointCloudClippingEngine.Depth + this.pointCloudClippingEngine.Height) / 3;
        SphereGeometry geometry = await SphereGeometry.CreateAsync(this.Three, z, 24, 12);
        Mesh mesh = await Mesh.CreateAsync(this.Three, geometry, meshBasicMaterial);
        mesh.SetPosition(point1);
        return mesh;
    }

    internal async ValueTask MoveAsync(Vector3D point)
    {
        // The remove step is skipped only before the first draw, when there is no mesh yet.
        if (this.sphere is not null)
            await RemoveFromThreeScene(this.TargetScene);
        this.point = point;
        await DrawSphere();
        await AddToThreeScene(this.TargetScene);
    }

    public async Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        // A click ends any drag and drops the snapshot, so later moves are ignored until the next
        // mouse-down.
        eventArgs.IsHandled = true;
        this.pointCloudClippingEngine.IsDragActive = false;
        this.dragStartSphericalCoordinate = null;
        await this.pointCloudClippingEngine.ClearSelected();
        this.pointCloudClippingEngine.MoveCameraToPosition(500);
    }

    public async Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        if (this.pointCloudClippingEngine.IsDragActive)
            return;

        eventArgs.IsHandled = true;
        // Selection is cleared on the engine before this handle is marked, which keeps this handle
        // as the selected one.
        await this.pointCloudClippingEngine.ClearSelected();
        this.Selected = true;
        await this.Redraw();
    }

    public async Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate,
        PointerInteractionEventArgs eventArgs)
    {
        // Moves count only between a mouse-down on this handle, which sets both conditions, and
        // the next click.
        if (!this.pointCloudClippingEngine.IsDragActive ||
            !this.dragStartSphericalCoordinate.HasValue)
            return;

        eventArgs.IsHandled = true;

        SphericalCoordinate sphericalCoordinate = this.dragStartSphericalCoordinate.Value;
        Vector3D vector1 = sphericalCoordinate.ToVector3D();
        Vector3D vector2 = deltaMouseSphericalCoordinate.ToVector3D();
        // The scale factor grows with how far the pointer has travelled from the drag start and
        // with the engine's DefaultDistanceModifier.
        double num1 = Vector3D.Distance(vector1, vector2) * (this.pointCloudClippingEngine.DefaultDistanceModifier + 1.0) * 2.5;
        Vector3D vector3 = vector2 - vector1;

        // Ids 0–1 resize width along X, 2–3 depth along Y and 4–5 height along Z; any other id
        // changes nothing.
        switch (this.ResourceId.Value)
        {
            case 0:
            case 1:
                // Example: start width 10, X delta 0.1 and factor 2 give a change of 2, so width
                // becomes 12. The centre moves by half the change, 1, toward the dragged face, so
                // the opposite face stays in place.
                double num2 = vector3.X * num1 * this.dragStartWidth * (this.IsNegativeHandle ? -1 : 1);
                // A size outside MinSize..MaxSize isn't clamped: the move is dropped and the box
                // keeps its last accepted size.
                if (!((this.dragStartWidth + num2) < this.pointCloudClippingEngine.MinSize) &&
                    !((this.dragStartWidth + num2) > this.pointCloudClippingEngine.MaxSize))
                {
                    this.pointCloudClippingEngine.Width = this.dragStartWidth + num2;
                    this.pointCloudClippingEngine.Center = new Vector3D(
                        this.dragStartCenter.X + num2 / 2.0 * (this.IsNegativeHandle ? -1 : 1),
                        this.pointCloudClippingEngine.Center!.Value.Y,
                        this.pointCloudClippingEngine.Center!.Value.Z);
                }
                break;
            case 2:
            case 3:
                // Depth and height subtract the change where width adds it, so the same pointer
                // direction acts with opposite sign on these axes.
                double num3 = vector3.Y * num1 * this.dragStartDepth * (this.IsNegativeHandle ? -1 : 1);
                if (!((this.dragStartDepth - num3) < this.pointCloudClippingEngine.MinSize) &&
                    !((this.dragStartDepth - num3) > this.pointCloudClippingEngine.MaxSize))
                {
                    this.pointCloudClippingEngine.Depth = this.dragStartDepth - num3;
                    this.pointCloudClippingEngine.Center = new Vector3D(
                        this.pointCloudClippingEngine.Center!.Value.X,
                        this.dragStartCenter.Y - num3 / 2.0 * (this.IsNegativeHandle ? -1 : 1),
                        this.pointCloudClippingEngine.Center!.Value.Z);
                }
                break;
            case 4:
            case 5:
                double num4 = vector3.Z * num1 * this.dragStartHeight * (this.IsNegativeHandle ? -1 : 1);
                if (!((this.dragStartHeight - num4) < this.pointCloudClippingEngine.MinSize) &&
                    !((this.dragStartHeight - num4) > this.pointCloudClippingEngine.MaxSize))
                {
                    this.pointCloudClippingEngine.Height = this.dragStartHeight - num4;
                    this.pointCloudClippingEngine.Center = new Vector3D(
                        this.pointCloudClippingEngine.Center!.Value.X,
                        this.pointCloudClippingEngine.Center!.Value.Y,
                        this.dragStartCenter.Z - num4 / 2.0 * (this.IsNegativeHandle ? -1 : 1));
                }
                break;
        }

        await Task.CompletedTask;
    }

    public async Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        if (this.pointCloudClippingEngine.IsDragActive)
            return;

        await this.pointCloudClippingEngine.ClearSelected();
    }

    public Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs)
    {
        // Only a handle already selected by hover can start a drag.
        if (!this.Selected)
            return Task.CompletedTask;

        eventArgs.IsHandled = true;
        this.dragStartSphericalCoordinate = mouseDownSphericalCoordinate;
        this.dragStartCenter = this.pointCloudClippingEngine.Center!.Value;
        this.dragStartWidth = this.pointCloudClippingEngine.Width;
        this.dragStartDepth = this.pointCloudClippingEngine.Depth;
        this.dragStartHeight = this.pointCloudClippingEngine.Height;
        // Setting the flag last means the snapshot is complete before move events begin to use it.
        this.pointCloudClippingEngine.IsDragActive = true;
        return Task.CompletedTask;
    }

    // The handles are dragged in the 3D view only, by spherical coordinate.
    public Task OnMouseDown(System.Numerics.Vector2 mouseDownNdcPosition, System.Drawing.RectangleF clientRect, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    public Task OnMouseMove(System.Numerics.Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    internal async Task Redraw()
    {
        if (this.sphere is not null)
            await RemoveFromThreeScene(this.TargetScene);
        await DrawSphere();
        await AddToThreeScene(this.TargetScene);
    }

    public async Task AddToThreeScene(Scene targetScene)
    {
        // The flag keeps the same mesh from being added twice.
        if (this.isAddedToScene)
            return;
        await targetScene.Add(this.sphere);
        this.isAddedToScene = true;
    }

    public async Task RemoveFromThreeScene(Scene scene)
    {
        await scene.Remove(this.sphere);
        // Clearing the flag here lets the next AddToThreeScene add the freshly built mesh; without
        // it, a redraw would leave the new sphere out of the scene.
        this.isAddedToScene = false;
    }
}
