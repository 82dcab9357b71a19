namespace WELSAVEL.R2S.R2SViewer.Core;

public enum Layer
{
    PointCloud = 0,
    SubAssetIndex0 = 1, // Note: nested subassets are intentionally *not* contiguous.
    SubAssetIndex1 = 2, // When we have a subasset, we set certain layers to SubAssetIndex0 + {0, 1, 2, 3} to get the actual layer (which effectively means
    Component = 3, // multiple layers per actual layer enum).

    PointCloudHighlightPointMarker = 18,
    PointCloudHighlightDiscMarker = 19,
    AssetHotspot = 20,
    AssetHotspotGroup = 21,
    TagHotspot = 22,
    TagHotspotGroup = 23,
    Markup = 24,
    FovCone = 25,
    LowerMeasurementMarker = 27,
    UpperMeasurementMarker = 28,
    PointCloudPointMarker = 29,
    SearchPositionMarker = 30,
}
