/*
 * Builds the drawables for tag hotspot groups: a filled 32-unit square with a lighter square
 * border. CreateGroupHotspot first awaits Initialize, which creates the fill and border materials
 * and geometries on its first run and keeps them in the properties. Every group created after that
 * reuses the same four objects. It then builds an identifier on the TagHotspotGroup layer and
 * hands the shared shapes, the current camera, the position, the hotspot count and the font
 * settings to the HotspotGroup interop. The result is wrapped in a TagHotspotGroupDrawable.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using WELSAVEL.R2S.Model;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class TagHotspotGroupDrawableFactory
{
    private const float WebSize = 32.0f;
    private const float WebBorderThickness = 2.0f;
    private const float WebFontSize = 14.0f;

    /* Base and initial shape web */
    private const int FillColour = 0xA11FFF; // 10559487
    private const float FillColourOpacity = 1.0f;
    private const int BorderColour = 0xF2F2F3; // 15921907
    private const int FontColour = 0xF2F2F3;
    private const double BaseShapeSize = 32.0;

    /* Text web */
    private const double FontAdjustmentFactor = 1.3f;
    /// <summary>
    /// Scales the web font size for the 3D text: 14 × 1.3 = 18.2.
    /// </summary>
    private const double FontSize = WebFontSize * FontAdjustmentFactor;

    /* Base and initial shape 3JS */
    private const int Segments = 32;
    private const double BorderThickness = WebBorderThickness;
    /// <summary>
    /// Centres the border stroke on the edge of the 32-unit shape: 32 / 2 − 2 / 2 = 15, and the
    /// inner radius below is 15 − 2 = 13, giving a 2-unit-wide ring.
    /// </summary>
    private static readonly double borderOuterRadius = (BaseShapeSize / 2.0) - (BorderThickness / 2.0);
    private static readonly double borderInnerRadius = borderOuterRadius - BorderThickness;

    private static readonly WELSAVEL.R2S.R2SViewer.Core.Layer layer = WELSAVEL.R2S.R2SViewer.Core.Layer.TagHotspotGroup;

    private bool isInitialised;

    private string? viewerId;

    /// <summary>
    /// Invoked on every group creation, so the interop receives whichever camera is current at that
    /// moment, which may be null.
    /// </summary>
    private System.Func<ICamera?> getCameraFunc;

    /// <summary>
    /// Interop to allow us to communicate with the browser
    /// </summary>
    public WELSAVEL.R2S.R2SViewer.ThreeCS.Interop.R2SViewerInterop R2SViewerInterop { get; }

    /// <summary>
    /// The 3jsInterop SDK
    /// </summary>
    public global::ThreeCS.Three Three { get; }

    /// <summary>
    /// Asset Group Plane web image
    /// </summary>
    public global::ThreeCS.IGeometry? BaseShapeFillGeometry { get; private set; }
    public global::ThreeCS.IGeometry? BaseShapeBorderGeometry { get; private set; }
    public global::ThreeCS.IMaterial? BaseShapeFillMaterial { get; private set; }
    public global::ThreeCS.IMaterial? BaseShapeBorderMaterial { get; private set; }

    /// <summary>
    /// Creates a final TagHotspotGroupDrawable out of a set of IHotspots and a known ChunkIndex
    /// </summary>
    public async Task<IDrawable> CreateGroupHotspot(int chunkIndex, WELSAVEL.R2S.Core.DataTransfer.Vector3D position, IList<WELSAVEL.R2S.Model.IHotspot> hotspots)
    {
        // Arrange
        await Initialize();

        // Act
        var drawableChunkIndex = (TagHotspotGroupId)chunkIndex;
        var groupHotspotId = new R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier(
            drawableChunkIndex,
            layer,
            nameof(AssetHotspotGroupDrawable),
            3);

        // The font colour is formatted as a hex colour string, so 0xF2F2F3 becomes "#F2F2F3", and
        // the layer enum is passed as its int value.
        var groupPlaneInterop = await Interop.HotspotGroup.CreateAsync(R2SViewerInterop, BaseShapeFillGeometry, BaseShapeFillMaterial, BaseShapeBorderGeometry, BaseShapeBorderMaterial, getCameraFunc(), 0.5, viewerId, position, hotspots.Count, FontSize, $"#{FontColour:X}", (int)layer, groupHotspotId);

        return new TagHotspotGroupDrawable(Three, drawableChunkIndex, layer, hotspots, groupPlaneInterop);
    }

    private async Task Initialize()
    {
        // Makes the materials and geometries get created only on the first call; the flag is set
        // only after all four exist.
        if (!isInitialised)
        {
            // The two materials share the same blending, opacity and side settings and differ only
            // in colour.
            BaseShapeFillMaterial = await MeshBasicMaterial.CreateAsync(Three, FillColour, null, Blending.NormalBlending, true, true, FillColourOpacity, Side.Front, false);
            BaseShapeBorderMaterial = await MeshBasicMaterial.CreateAsync(Three, BorderColour, null, Blending.NormalBlending, true, true, FillColourOpacity, Side.Front, false);

            BaseShapeFillGeometry = await PlaneGeometry.CreateAsync(Three, BaseShapeSize, BaseShapeSize, 1, 1);
            // Four theta segments over a full turn make the ring a square outline whose corners
            // lie on the axes.
            BaseShapeBorderGeometry = await RingGeometry.CreateAsync(Three, borderInnerRadius, borderOuterRadius, 4, 1, 0, 2.0 * Math.PI);
            // A 45-degree turn moves those corners onto the diagonals, so the border's edges run
            // parallel to the axis-aligned fill plane.
            await BaseShapeBorderGeometry.RotateZ(Math.PI / 4);

            isInitialised = true;
        }
    }
}
