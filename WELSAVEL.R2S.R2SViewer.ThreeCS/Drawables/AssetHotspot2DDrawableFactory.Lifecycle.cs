using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class AssetHotspot2DDrawableFactory : IDisposable
{
    /// <summary>
    /// Creates the factory of a viewer. Markers that scale to the zoom keep their size in pixels (flat images);
    /// the others have a size in the scene.
    /// </summary>
    public AssetHotspot2DDrawableFactory(R2SViewerInterop r2sViewerInterop, string viewerId, bool shouldScaleToZoom, bool shouldBillboard,
        Func<ICamera> getCameraFunc, Func<AssetType, AssetClassId, string?> getIconResourceNameFunc, Func<string, double, Task<IGeometry?>> getIconFunc)
    {
        R2SViewerInterop = r2sViewerInterop;
        interop = r2sViewerInterop;
        Three = r2sViewerInterop.Three;
        this.viewerId = viewerId;
        this.shouldScaleToZoom = shouldScaleToZoom;
        this.shouldBillboard = shouldBillboard;
        this.getCameraFunc = getCameraFunc;
        this.getIconResourceNameFunc = getIconResourceNameFunc;
        this.getIconFunc = getIconFunc;

        // Example: a marker that scales to zoom is 24 wide with a border of 2, which gives
        // OuterRadius 12 and InnerRadius 10. Otherwise it is 12 wide with a border of 1, which
        // gives 6 and 5.
        BaseShapeSize = shouldScaleToZoom ? PixelSize : SpatialSize;
        IconSize = shouldScaleToZoom ? PixelIconSize : SpatialIconSize;
        BorderThickness = shouldScaleToZoom ? PixelBorderThickness : SpatialBorderThickness;
        OuterRadius = BaseShapeSize / 2.0;
        // The border ring lies between InnerRadius and OuterRadius, so the border must stay
        // thinner than half the shape size.
        InnerRadius = OuterRadius - BorderThickness;
    }

    public async Task<IHotspotMarker> CreateDrawableFor(Model.Hotspot hotspot, Vector3D position)
    {
        return await CreateAsync(hotspot, position);
    }

    /// <summary>
    /// Markers of assets the viewer opens as images or point clouds get a border; documents, equipment and folders do not.
    /// </summary>
    private static bool ShouldGenerateBorder(AssetType assetType)
    {
        return assetType switch
        {
            AssetType.Image or AssetType.Spherical or AssetType.Panorama or AssetType.Plan or AssetType.Plan3D
                or AssetType.PointCloud or AssetType.CameraViewpointHemisphere or AssetType.WaterfallCameraViewpoint => true,
            _ => false,
        };
    }

    /// <summary>
    /// Releases the geometries and materials the markers share; they are made again for the next marker.
    /// </summary>
    public void Dispose()
    {
        // Null entries are skipped, because Dispose can run before any marker was made. The
        // disposals are started but not awaited.
        foreach (IAsyncDisposable? item in new IAsyncDisposable?[] { BaseShapeFillGeometry, BaseShapeBorderGeometry, BaseShapeFillMaterial, BaseShapeBorderMaterial, LabelMaterial, BaseShapeHoverMaterial })
        {
            _ = item?.DisposeAsync();
        }

        // Clearing the flag makes the next CreateAsync build new shared objects instead of handing
        // out the released ones.
        isInitialised = false;
    }
}
