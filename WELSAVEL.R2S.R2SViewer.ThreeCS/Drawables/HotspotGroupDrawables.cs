using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

/// <summary>
/// Marker standing for a group of asset hotspots.
/// </summary>
public class AssetHotspotGroupDrawable(Three three, AssetHotspotGroupId id, Layer layer, IList<Model.IHotspot> hotspots, Interop.HotspotGroup groupObject)
    : HotspotGroupDrawableBase<AssetHotspotGroupId>(three, id, layer, hotspots, groupObject);

/// <summary>
/// Marker standing for a group of tag hotspots.
/// </summary>
public class TagHotspotGroupDrawable(Three three, TagHotspotGroupId id, Layer layer, IList<Model.IHotspot> hotspots, Interop.HotspotGroup groupObject)
    : HotspotGroupDrawableBase<TagHotspotGroupId>(three, id, layer, hotspots, groupObject);
