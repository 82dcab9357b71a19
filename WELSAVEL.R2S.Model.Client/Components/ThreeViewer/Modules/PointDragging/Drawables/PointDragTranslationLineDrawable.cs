using System;
using System.Drawing;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using ThreeCS;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;

internal abstract class PointDragTranslationLineDrawable : IDrawable, IPointerInteractive, IUpdateable
{
    private readonly SemaphoreSlim semaphore = new(1);
    private readonly SemaphoreSlim redrawSemaphore = new(1);

    private bool isAddedToScene;
    private ThreeCS.Mesh? line;

    /// <summary>
    /// Gets or sets the point.
    /// </summary>
    internal Vector3D? Point { get; private set; }

    /// <summary>
    /// Gets the height.
    /// </summary>
    internal Vector3D? Height { get; private set; }

    /// <inheritdoc />
    public int Colour { get; protected set; }

    protected double Opacity => 0.8;

    protected TranslationLineId ResourceId { get; set; }
    public R2SScene Scene { get; }

    protected Three Three { get; init; }

    /// <inheritdoc />
    public bool Selected { get; set; }

    /// <inheritdoc />
    public IId Id => ResourceId;

    /// <inheritdoc />
    public ThreeViewer Viewer { get; set; } = null!;

    public abstract Scene TargetScene { get; }

    public abstract WELSAVEL.R2S.R2SViewer.Core.Layer Layer { get; }

    /// <summary>
    /// Gets the length of the arrow (cone) at the end of a line.
    /// </summary>
    /// <remarks>
    /// This should be large enough to prevent glitchy raycasting.
    /// </remarks>
    public abstract double ConeOffset { get; }

    protected virtual float SizeScalingFactor => 8;

    protected TranslationLineAxisEnum Axis { get; set; } = TranslationLineAxisEnum.None;

    protected Vector2? startMouseCoordinate { get; set; }

    protected RectangleF clientRect { get; set; }

    #region Events

    public event EventHandler<EventArgs>? Exit;
    public event EventHandler<EventArgs>? Clicked;
    public event EventHandler<EventArgs>? Entered;
    public event EventHandler<EventArgs>? MouseDown;
    public event EventHandler<EventArgs>? MouseMove;

    #endregion

    /// <summary>
    /// Sets the data of the translation line.
    /// </summary>
    /// <param name="position">The origin in local coordinates.</param>
    /// <param name="height">The vertical end-position in local coordinates.</param>
    /// <returns>A <see cref="ValueTask"/> representing the result of the asynchronous operation.</returns>
    public async ValueTask SetData(Vector3D position, Vector3D height)
    {
        if (line != null)
        {
            await RemoveFromThreeScene(this.TargetScene);
        }

        Point = position;
        Height = height;

        await DrawLine();
        await AddToThreeScene(TargetScene);
    }

    /// <summary>
    /// Draws a line.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the result of the asynchronous operation.</returns>
    internal async Task DrawLine()
    {
        var position = this.GetDrawPosition(this.Point!.Value);
        var zoomScale = this.GetZoomScale();

        if (this.line != null)
        {
            foreach (var cone in this.line.Children.OfType<ThreeCS.Mesh>())
            {
                await cone.Geometry!.DisposeAsync();
            }

            await this.line.Geometry!.DisposeAsync();
            await this.line.Material!.DisposeAsync();
        }

        this.line = await GetArrowFromPoint1ToPoint2(
            Colour,
            Opacity,
            position,
            position + this.Height!.Value,
            zoomScale,
            GetLineWidth() * zoomScale,
            GetHeightPadding() * zoomScale);

        var pointerInteractiveIdentifier = new PointerInteractiveIdentifier(ResourceId, WELSAVEL.R2S.R2SViewer.Core.Layer.PointDragging, nameof(PointDragTranslationLineDrawable));
        await Three.SetAsync(this.line!.Reference, nameof(pointerInteractiveIdentifier), pointerInteractiveIdentifier);
    }

    /// <summary>
    /// Gets an arrow from point 1 to point 2.
    /// </summary>
    /// <param name="colour">The line colour.</param>
    /// <param name="opacity">The opacity of the line.</param>
    /// <param name="point1">The start.</param>
    /// <param name="point2">The end.</param>
    /// <param name="zoomScale">The zoom scaling factor.</param>
    /// <param name="lineWidth">The width of the line in metres.</param>
    /// <param name="heightPadding">The height padding.</param>
    /// <returns>The meshed translation line.</returns>
    private async Task<ThreeCS.Mesh> GetArrowFromPoint1ToPoint2(
        int colour,
        double opacity,
        Vector3D point1,
        Vector3D point2,
        float zoomScale,
        double lineWidth,
        double heightPadding)
    {
        var material = await MeshBasicMaterial.CreateAsync(
            Three,
            colour,
            transparent: true,
            depthTest: false,
            opacity: opacity);

        var height = this.GetArrowHeight(point1, point2, heightPadding);

        var geometry = await CylinderGeometry.CreateAsync(
            Three,
            lineWidth,
            lineWidth,
            height);

        var coneGeometry = await ConeGeometry.CreateAsync(
            Three,
            (0.03 / SizeScalingFactor) * zoomScale,
            (0.05 / SizeScalingFactor) * zoomScale,
            30);

        var cylinderMesh = await ThreeCS.Mesh.CreateAsync(Three, geometry, material);
        var coneMesh = await ThreeCS.Mesh.CreateAsync(Three, coneGeometry, material);

        // Layered will prevent us from being able to click behind the point drag.
        cylinderMesh.Layers.Set((int)Layer);
        coneMesh.Layers.Set((int)Layer);

        var pointerInteractiveIdentifier = new PointerInteractiveIdentifier(ResourceId, WELSAVEL.R2S.R2SViewer.Core.Layer.PointDragging, nameof(PointDragTranslationLineDrawable));
        await Three.SetAsync(coneMesh.Reference, nameof(pointerInteractiveIdentifier), pointerInteractiveIdentifier);

        var delta = Vector3D.Normalize(point2 - point1);

        if (double.IsFinite(delta.X))
        {
            var spherical = SphericalCoordinate.FromVector3D(delta);
            var rotation = new Vector3D(spherical.Tilt, Math.PI / 2, -spherical.Pan);

            var conePosition = this.GetArrowheadPosition();

            coneMesh.SetPosition(conePosition);
            await cylinderMesh.Add(coneMesh);

            await cylinderMesh.SetRotation(rotation, "ZXY");

            var position = this.GetCylinderPosition(point1, point2);
            cylinderMesh.SetPosition(position);
        }

        return cylinderMesh;
    }

    /// <summary>
    /// Gets the width of the line in metres.
    /// </summary>
    /// <returns>The line width in metres.</returns>
    protected abstract float GetLineWidth();

    /// <summary>
    /// Gets the height padding.
    /// </summary>
    /// <returns>The height padding in metres.</returns>
    protected abstract float GetHeightPadding();

    /// <summary>
    /// Gets the height of the arrow.
    /// </summary>
    /// <param name="point1">The start point.</param>
    /// <param name="point2">The end point.</param>
    /// <param name="heightPadding">The height padding.</param>
    /// <returns>The height of the arrow.</returns>
    protected abstract double GetArrowHeight(Vector3D point1, Vector3D point2, double heightPadding);

    /// <summary>
    /// Gets the position of the arrow head, i.e. the end of the cylinder.
    /// </summary>
    /// <returns>The <see cref="Vector3D"/> representing the arrow head.</returns>
    protected abstract Vector3D GetArrowheadPosition();

    /// <summary>
    /// Gets the position of the cylinder.
    /// </summary>
    /// <param name="point1">The start point.</param>
    /// <param name="point2">The end point.</param>
    /// <returns>The <see cref="Vector3D"/> representing the cylinder.</returns>
    protected abstract Vector3D GetCylinderPosition(Vector3D point1, Vector3D point2);

    public async Task AddToThreeScene(Scene targetScene)
    {
        await semaphore.WaitAsync();

        try
        {
            if (isAddedToScene == false)
            {
                await targetScene.Add(line!);
                isAddedToScene = true;
            }
        }
        finally
        {
            semaphore.Release();
        }
    }

    public async Task RemoveFromThreeScene(Scene scene)
    {
        await semaphore.WaitAsync();

        try
        {
            await scene.Remove(line!);
            isAddedToScene = false;
        }
        finally
        {
            semaphore.Release();
        }
    }

    public async Task OnInteractableAdded()
    {
        if (Three.IsDisposed)
        {
            // The component using this may have been disposed.
            return;
        }

        await Redraw();
    }

    public async Task OnInteractableRemoved()
    {
        if (Three.IsDisposed)
        {
            return;
        }
    }

    public async Task OnClicked(PointerInteractionEventArgs eventArgs)
    {
        eventArgs.IsHandled = true;

        Clicked?.Invoke(this, EventArgs.Empty);

        await Task.CompletedTask;
    }

    public async Task OnMouseEnter(PointerInteractionEventArgs eventArgs)
    {
        eventArgs.IsHandled = true;

        Selected = true;
        await Redraw();

        Entered?.Invoke(this, EventArgs.Empty);
    }

    public async Task OnMouseExit(PointerInteractionEventArgs eventArgs)
    {
        Selected = false;
        await Redraw();

        Exit?.Invoke(this, EventArgs.Empty);
    }

    public async Task OnMouseDown(Vector2 mouseDownNdcPosition, PointerInteractionEventArgs eventArgs, RectangleF clientRect)
    {
        eventArgs.IsHandled = true;

        Selected = true;
        await Redraw();

        startMouseCoordinate = mouseDownNdcPosition;
        this.clientRect = clientRect;

        MouseDown?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Raises the <see cref="MouseMove"/> event.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the result of the asynchronous operation.</returns>
    protected async Task InvokeMouseMove()
    {
        MouseMove?.Invoke(this, EventArgs.Empty);

        await Task.CompletedTask;
    }

    public async Task Redraw()
    {
        await redrawSemaphore.WaitAsync();

        try
        {
            // This will cause the mesh to be redrawn
            if (line != null)
            {
                await RemoveFromThreeScene(this.TargetScene);
            }

            await DrawLine();
            await AddToThreeScene(TargetScene);
        }
        finally
        {
            redrawSemaphore.Release();
        }
    }

    public async Task OnFrameUpdate()
    {
        await Redraw();
    }

    public abstract Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs);

    protected PointDragTranslationLineDrawable(ThreeViewer viewer, Three three, R2SScene scene, TranslationLineAxisEnum axis, int colour)
    {
        Viewer = viewer;
        Three = three;
        Scene = scene;
        Axis = axis;
        Colour = colour;
        ResourceId = new TranslationLineId((int)axis);
    }

    public Task OnClicked(WELSAVEL.R2S.R2SViewer.Core.IViewer viewer, PointerInteractionEventArgs eventArgs) => OnClicked(eventArgs);

    public Task OnEnter(WELSAVEL.R2S.R2SViewer.Core.IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseEnter(eventArgs);

    public Task OnExit(WELSAVEL.R2S.R2SViewer.Core.IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseExit(eventArgs);

    public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) =>
        OnMouseDown(mouseDownNdcPosition, eventArgs, clientRect);

    public Task Update(WELSAVEL.R2S.R2SViewer.Core.IView view, WELSAVEL.R2S.R2SViewer.Core.SimulationTime time) => OnFrameUpdate();

    /// <summary>
    /// The older name of <see cref="SetData"/>.
    /// </summary>
    public ValueTask SetPosition(Vector3D position, Vector3D height) => SetData(position, height);

    /// <summary>
    /// Where a point is drawn: the point itself in 3D, its place on the canvas on a plan.
    /// </summary>
    protected virtual Vector3D GetDrawPosition(Vector3D point) => point;

    /// <summary>
    /// The size of the arrow follows the zoom, so that it keeps its size on screen.
    /// </summary>
    protected float GetZoomScale() => (float)(Viewer?.View?.GetZoomScale() ?? 1);

    /// <summary>
    /// Tells the listeners that the line has been dragged.
    /// </summary>
    protected Task OnMouseMoveBase() => InvokeMouseMove();
}
