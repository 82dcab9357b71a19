/*
 * Builds 2D hotspot drawables that mark assets in the ThreeCS viewer. CreateAsync first runs
 * Initialize, which creates the fill, border, hover and label materials and the circle and ring
 * geometries once and keeps them for all later hotspots. A label icon is looked up through the
 * injected resource-name and icon functions, and a hotspot without an icon gets no label. Whether
 * a border is drawn depends on the target asset type, while the camera, billboarding and
 * zoom-scaling settings are passed on to AssetHotspot2D.CreateAsync.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;
using ThreeCS.Cameras;
using ThreeCS.Math;
using CircleGeometry = ThreeCS.CircleGeometry;
using IGeometry = ThreeCS.IGeometry;
using IMaterial = ThreeCS.IMaterial;
using MeshBasicMaterial = ThreeCS.MeshBasicMaterial;
using RingGeometry = ThreeCS.RingGeometry;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class AssetHotspot2DDrawableFactory
{
    private const float PixelSize = 24.0f;
    private const float PixelIconSize = 12.0f;
    private const float PixelBorderThickness = 2.0f;
    private const float SpatialSize = 12.0f;
    private const float SpatialIconSize = 6.0f;
    private const float SpatialBorderThickness = 1.0f;
    private const int FillColour = 0x1463FF;
    /// <summary>
    /// This opacity is given only to the fill material; the other materials are created transparent
    /// without an explicit opacity.
    /// </summary>
    private const float FillColourOpacity = 0.6f;
    private const int FillHoverColour = 0x004FEB;
    private const int BorderColour = 0xF2F2F3;
    private const int LabelColour = 0xF2F2F3;
    private const int Segments = 32;
    private static readonly Layer layer = Layer.AssetHotspot;

    public async Task<AssetHotspot2DDrawable> CreateAsync(Model.Hotspot hotspot, Vector3D position)
    {
        await Initialize();
        // A hotspot that already has a HotspotId may only be selected, while one without it may be
        // selected and removed.
        PointerInteractiveIdentifier pii = new PointerInteractiveIdentifier(hotspot.Id, layer, InteractiveItems.AssetHotspot2DDrawable.Key, hotspot.HotspotId is not null ? InteractivityResponseActions.SelectOnly : InteractivityResponseActions.SelectAndRemove, string.Empty, null, null);
        // TargetAssetType and TargetAssetClassId are read with .Value, so a hotspot missing either
        // one throws InvalidOperationException here.
        IGeometry? labelGeometry = await TryGetOrCreateLabelGeometry(hotspot.TargetAssetType!.Value, hotspot.TargetAssetClassId!.Value);
        bool shouldGenerateBorder = ShouldGenerateBorder((AssetType)hotspot.TargetAssetType);
        // A label is attached only when an icon geometry came back, so a null result drops both
        // the label geometry and the label material below.
        bool isTargetAsset = labelGeometry is not null;
        // The scale argument is 0.5 when the hotspot scales with zoom and 100 when it does not.
        AssetHotspot2D assetHotspot2D = await AssetHotspot2D.CreateAsync(
            R2SViewerInterop,
            BaseShapeFillGeometry,
            BaseShapeFillMaterial,
            BaseShapeHoverMaterial,
            shouldGenerateBorder,
            shouldGenerateBorder ? BaseShapeBorderGeometry : null,
            shouldGenerateBorder ? BaseShapeBorderMaterial : null,
            isTargetAsset,
            isTargetAsset ? labelGeometry : null,
            isTargetAsset ? LabelMaterial : null,
            getCameraFunc(),
            shouldBillboard,
            shouldScaleToZoom,
            shouldScaleToZoom ? 0.5d : 100.0d,
            viewerId,
            position,
            (int)layer,
            pii);
        AssetHotspot2DDrawable drawable = new AssetHotspot2DDrawable(layer, hotspot, assetHotspot2D);
        return drawable;
    }

    public float BaseShapeSize { get; }

    public float IconSize { get; }

    public double BorderThickness { get; }

    public double OuterRadius { get; }

    public double InnerRadius { get; }

    private IGeometry BaseShapeFillGeometry { get; set; }

    private IGeometry BaseShapeBorderGeometry { get; set; }

    private IMaterial BaseShapeFillMaterial { get; set; }

    private IMaterial BaseShapeBorderMaterial { get; set; }

    private IMaterial LabelMaterial { get; set; }

    private IMaterial BaseShapeHoverMaterial { get; set; }

    /// <summary>
    /// Returns null in two cases: no resource name maps to the asset type and class, or loading the
    /// icon throws NullReferenceException. Any other exception from getIconFunc propagates to the
    /// caller.
    /// </summary>
    public async Task<IGeometry?> TryGetOrCreateLabelGeometry(AssetType assetType, AssetClassId assetClassId)
    {
        string? resourceName = getIconResourceNameFunc(assetType, assetClassId);
        if (resourceName is null)
        {
            return null;
        }

        IGeometry? geometry = null;
        try
        {
            // The icon is requested at IconSize, so every label shares one size whatever the
            // asset.
            geometry = await getIconFunc(resourceName, IconSize);
        }
        catch (NullReferenceException)
        {
        }
        
        return geometry;
    }

    public R2SViewerInterop R2SViewerInterop { get; }

    public Three Three { get; }

    private readonly R2SViewerInterop interop;
    private bool shouldScaleToZoom;
    private bool shouldBillboard;
    private string viewerId;
    private Func<ICamera> getCameraFunc;
    private Func<AssetType, AssetClassId, string?> getIconResourceNameFunc;
    private Func<string, double, Task<IGeometry?>> getIconFunc;
    private bool isInitialised;
    private IGeometry fillGeometry, borderGeometry;
    private IMaterial fillMaterial, borderMaterial, labelMaterial, hoverMaterial;

    /// <summary>
    /// Runs its setup only once; OuterRadius and InnerRadius are read here, so they must hold their
    /// final values before the first CreateAsync call.
    /// </summary>
    private async Task Initialize()
    {
        if (isInitialised)
        {
            return;
        }

        BaseShapeFillMaterial = await MeshBasicMaterial.CreateAsync(Three, color: FillColour, transparent: true, opacity: FillColourOpacity);
        BaseShapeBorderMaterial = await MeshBasicMaterial.CreateAsync(Three, color: BorderColour, transparent: true);
        // The label material renders the back face of its geometry.
        LabelMaterial = await MeshBasicMaterial.CreateAsync(Three, color: LabelColour, transparent: true, side: Side.Back);
        BaseShapeHoverMaterial = await MeshBasicMaterial.CreateAsync(Three, color: FillHoverColour, transparent: true);
        BaseShapeFillGeometry = await CircleGeometry.CreateAsync(Three, radius: OuterRadius, segmentCount: Segments);
        // The ring covers the full circle, 0 to 2π, with one radial segment between InnerRadius
        // and OuterRadius, so it lines the edge of the fill circle of radius OuterRadius.
        BaseShapeBorderGeometry = await RingGeometry.CreateAsync(Three, innerRadius: InnerRadius, outerRadius: OuterRadius, thetaSegments: Segments, phiSegments: 1, thetaStart: 0.0, thetaLength: 2 * System.Math.PI);

        // The flag is set only after all six creations succeed, so a failure leaves it false and
        // the next call tries every creation again.
        isInitialised = true;
    }
}
