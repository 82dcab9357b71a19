/*
 * Builds a blue sphere marker at a 3D position, with an optional sprite label showing its
 * coordinates, and keeps both sized to the current view. CreateAsync assembles the mesh, the label
 * sprite and the label's parent object, then hands them to the private constructor. Show and Hide
 * add or remove the mesh and the label parent together. Update rescales only when the view's zoom
 * or position differs from the values last recorded in lastZoom and lastPosition. DisposeAsync
 * nulls the label, which makes later Update calls return early.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PositionPointDrawable : IDrawable, IUpdateable, IAsyncDisposable
{
    /// <summary>
    /// Reference height for minimap scaling: a 450-pixel-high window gives a minimapScale of
    /// 225/450 = 0.5 in SetScale.
    /// </summary>
    private const double DefaultMinimapWindowHeight = 225;

    private readonly bool isOnMinimap;
    private readonly IWindowInfoSource windowInfoSource;
    private readonly bool fixPointSizeToCamera;

    private double? lastZoom;
    private Vector3D? lastPosition;

    public Mesh Mesh { get; private set; } = null!;
    private Object3D label = null!;
    private Vector3D labelHeightOffset { get; set; }

    private Vector3D position;

    public static async Task<PositionPointDrawable> CreateAsync(bool isFlatViewer, bool canSetPosition, bool isMinimap, Three three, PositionString positionString, bool showPositionLabel, WELSAVEL.R2S.Core.DataTransfer.Vector3D position, bool isAssetM360, IWindowInfoSource windowInfoSource)
    {
        // Flat viewers, or positions that cannot be set, get .038 on a minimap and .008 elsewhere;
        // every other case gets .016.
        var scale = isFlatViewer || !canSetPosition ? isMinimap ? .038f : .008f : .016f;
        var labelHeightOffset = isFlatViewer ? new Vector3D(0, .05F, 0) : new Vector3D(0, 0, .07);
        var labelScaleUnit = .28;

        var material = await MeshBasicMaterial.CreateAsync(three, color: 0x1463FF);
        var geometry = await SphereGeometry.CreateAsync(three, scale, 24, 12);
        var mesh = await Mesh.CreateAsync(three, geometry, material);
        mesh.Layers.Set(30);

        var text = $"x:{positionString.X}, y:{positionString.Y}, " +
            $"z:{positionString.Z}";

        // Texture width grows with text length relative to 19 characters: 38 characters give a
        // ratio of 2, so a width of 2048.
        var labelWidthRatio = text.Length / 19d;
        var labelWidth = 1024 * labelWidthRatio;
        var labelHeight = 250;

        var textTexture = await TextTexture.CreateAsync(three,
            text: text,
            width: (int)labelWidth,
            height: labelHeight,
            "#f2f2f3",
            "rgba(36, 38, 40, 1)");

        var spriteMaterial = await SpriteMaterial.CreateAsync(three,
            color: 0xFFFFFF,
            texture: textTexture,
            depthTest: false);

        var sprite = await Sprite.CreateAsync(three, spriteMaterial);
        // Dividing the y scale by the aspect ratio keeps the texture's proportions: with width
        // 1024 and height 250, y is .28/4.096 ≈ .068.
        await sprite.SetScale(labelScaleUnit, labelScaleUnit / (labelWidth / labelHeight), labelScaleUnit);

        sprite.Layers.Set(30);
        await sprite.RenderOrder(20);

        var labelParent = await Object3D.CreateAsync(three);

        // The parent is returned and shown even without the sprite, so Update still positions an
        // empty object when the label is hidden.
        if (showPositionLabel)
            await labelParent.Add(sprite);

        if (isFlatViewer)
        {
            // The stored position is this transformed one (doubled, then raised .5 on z), and
            // SetScale uses it for distance and label placement.
            position *= 2;
            position += new Vector3D(0, 0, .5);
        }
        mesh.SetPosition(position);
        // This flag becomes fixPointSizeToCamera, which decides whether SetScale uses distance and
        // whether it also scales the sphere.
        var useFixedText = isFlatViewer || !canSetPosition;
        if (!useFixedText && !showPositionLabel && isAssetM360)
            useFixedText = true;

        return new(mesh, labelParent, position, labelHeightOffset, useFixedText, isMinimap, windowInfoSource);
    }

    private PositionPointDrawable(Mesh mesh, Object3D label, Vector3D position, Vector3D labelHeightOffset, bool fixPointSizeToCamera, bool isOnMinimap, IWindowInfoSource windowInfoSource)
    {
        Mesh = mesh;
        this.label = label;
        this.position = position;
        this.isOnMinimap = isOnMinimap;
        this.windowInfoSource = windowInfoSource;
        this.fixPointSizeToCamera = fixPointSizeToCamera;
        this.labelHeightOffset = labelHeightOffset;
    }

    public async Task Show(Scene targetScene)
    {
        await targetScene.Add(Mesh);
        await targetScene.Add(label);
    }

    public async Task Hide(Scene scene)
    {
        await scene.Remove(Mesh);
        await scene.Remove(label);
    }

    public async ValueTask DisposeAsync()
    {
        if (Mesh is not null)
        {
            await Mesh.DisposeAsync();
            Mesh = null!;
        }
        if (label is not null)
        {
            await label.DisposeAsync();
            label = null!;
        }
    }

    public async Task Update(IView view)
    {
        // lastZoom starts as null, so the first call always rescales.
        if ((lastZoom == view.Zoom && lastPosition == view.Position) || label is null)
            return;

        await SetScale(view);
    }

    private async Task SetScale(IView view)
    {
        var windowHeight = windowInfoSource.WindowInfo.Height;
        lastZoom = view.Zoom;
        lastPosition = view.Position;

        // In fixed mode the distance is 1, so zoom 2 off the minimap gives a scale of 1 × 0.5 × 1
        // × 1.5 = 0.75.
        var distance = fixPointSizeToCamera ? 1 : Vector3D.Distance(view.Position, position);
        var minimapScale = isOnMinimap ? DefaultMinimapWindowHeight / windowHeight : 1;

        var scale = minimapScale * (1 / view.Zoom) * distance * 1.5;

        // The offset is multiplied by the same scale, so the label stays clear of the point as it
        // grows.
        label.SetPosition(position + (labelHeightOffset * scale));
        await label.SetScale(scale);

        if (fixPointSizeToCamera)
            await Mesh.SetScale(scale);
    }

    /// <summary>
    /// Records zoom and position, so the next Update for an unchanged view skips; it scales only
    /// the sphere and leaves the label untouched.
    /// </summary>
    async Task IDrawable.SetScale(IView view)
    {
        lastZoom = view.Zoom;
        lastPosition = view.Position;

        await Mesh.SetScale(view.GetZoomScale());
    }
}
