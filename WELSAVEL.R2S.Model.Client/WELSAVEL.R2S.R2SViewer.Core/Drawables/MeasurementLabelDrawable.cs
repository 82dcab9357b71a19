/*
 * Shows a measurement's text and icon as a sprite label. The sprite sits inside a container object
 * that is moved and scaled relative to the camera. InitializeAsync must run first, since it
 * creates that container and registers the drawable with the viewer scene. Until then,
 * positioning, scaling and scene add or remove calls have no object to work on. Later, UpdateAsync
 * calls SetScale only when the view's zoom or position has changed since the last scaling.
 */
using System.Numerics;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;
using ThreeCS.Extensions;
#pragma warning disable CS1591

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLabelDrawable : IDrawable, IUpdateable
{
    private readonly IMeasurement measurement;
    private readonly Layer layer;
    private double? lastZoom;
    private Vector3D? lastPosition;
    private Object3D? object3D;
    protected abstract Scene TargetScene { get; }
    public abstract double GetZoomScale(double distance, double zoom);

    public async Task AddToSceneAsync(Scene targetScene)
    {
        await targetScene.Add(object3D);
    }

    protected async Task InitializeAsync(string text, string icon, double scale)
    {
        object3D = await Object3D.CreateAsync(Viewer.Three);

        // Texture width grows linearly with text length: 10 characters give v = 15, textScale =
        // 0.3 and width = 376.8, which the texture call truncates to 376 pixels.
        double v = 5 + text.Length;
        double textScale = v / 50;
        double width = 1256 * textScale;
        int height = 86;
        TextTexture labelTextTexture = await TextTexture.CreateAsync(Viewer.Three, text, (int)width, height, "#f2f2f3", "rgba(36, 38, 40, 1)", "left", "center", "48px Arial", false, null, 20, 90, icon);

        SpriteMaterial spriteLabelMaterial = await SpriteMaterial.CreateAsync(
            Viewer.Three,
            0xFFFFFF,
            labelTextTexture,
            false,
            true
        );

        Sprite sprite = await Sprite.CreateAsync(Viewer.Three, spriteLabelMaterial);
        // Width and height scales keep the texture's aspect ratio, using the untruncated width.
        // For 376.8 by 86 the ratio is about 4.38, so a scale of 3 gives roughly 4.38 by 1.
        await sprite.SetScale( scale * (width / height) / 3, scale / 3, scale * (width / height) / 3);

        // Storing this identifier on the sprite lets pointer picking map a hit back to the
        // measurement's id, layer and type name.
        var identifier = new PointerInteractiveIdentifier(measurement.Id, layer, measurement.GetType().Name);
        await Viewer.Three.SetAsync(sprite.Reference, "pointerInteractiveIdentifier", identifier);
        sprite.Layers.Set((int)layer);
        await sprite.RenderOrder(20);
        await object3D.Add(sprite);
        await Viewer.Scene.Add(this, TargetScene);
    }

    public async Task RemoveFromSceneAsync(Scene scene)
    {
        await scene.Remove(object3D);
    }

    public Vector3D Position { get; set; }

    public Vector2 PanAndTilt { get; set; }

    public ThreeViewer Viewer { get; }

    public async Task SetPositionAsync(Vector3D position, ThreeViewer viewer)
    {
        // Converting through spherical coordinates stores the position and also yields the pan and
        // tilt kept in PanAndTilt.
        var sc = SphericalCoordinate.FromVector3D(position);

        Position = sc.ToVector3D();
        PanAndTilt = new(
            (float)sc.Pan,
            (float)sc.Tilt
        );

        object3D.SetPosition(Position);
        await SetScale(viewer.View);
        Viewer.RequestRedraw();
    }

    public async Task SetScale(IView view)
    {
        // These cached values let UpdateAsync skip rescaling while the camera is unchanged.
        lastZoom = view.Zoom;
        lastPosition = view.Position;

        var dist = Vector3D.Distance(view.Position, Position);
        var scaleFactor = GetZoomScale(dist, view.Zoom);

        Vector3D newPos;

        // The label is lifted off the point by an offset that grows with the same factor as the
        // label. The offset is along Y in bird's-eye mode and along Z otherwise.
        if (view.ViewMode == ViewMode.BirdsEye)
        {
            newPos = Position + new Vector3D(0, 0.05 * scaleFactor, 0);
        }
        else
        {
            newPos = Position + new Vector3D(0, 0, scaleFactor * 0.07);
        }

        object3D.SetPosition(newPos);
        await object3D.SetScale(scaleFactor);
    }

    public async Task UpdateAsync(IView view)
    {
        // A null view is ignored and leaves the label unchanged.
        if (view != null)
        {
            if (lastZoom != view.Zoom || lastPosition != view.Position)
            {
                await SetScale(view);
            }
        }
    }

    public double DrawDistance { get; set; }
}
