/*
 * Builds a spherical image viewer's hotspot, markup and hotspot-management engines from its host
 * viewer, and loads one detail level of tiles across every face of the sub asset the view shows.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class SphericalImageViewer
{
    public SphericalImageViewer(ThreeViewer viewer)
    {
        Viewer = viewer;
        Three = viewer.Three;

        // The tag hotspot factory gets false, so its hotspots face the perspective camera, not the
        // plan overlay camera; asset icons come through the viewer's icon cache.
        var hotspotEngine = new HotspotEngine.SphericalViewerHotspotEngine(
            viewer,
            viewer.CreateTagHotspotFactory(false),
            new R2SViewer.ThreeCS.Drawables.AssetHotspot2DDrawableFactory(viewer.R2SViewerInterop, viewer.Id, false, true, viewer.GetPerspectiveCamera, viewer.GetAssetIconResourceName, async (name, size) => await viewer.GetAssetIcon(name, size)),
            new R2SViewer.ThreeCS.Drawables.AssetHotspot3DDrawableFactory(viewer.R2SViewerInterop, viewer.GetPerspectiveCamera, viewer.GetAssetIcon, viewer.GetAssetIconResourceName));
        ViewerHotspotEngine = hotspotEngine;
        // The manager wraps the same engine instance the viewer exposes, so both work on one set
        // of hotspots.
        HotspotManager = new HotspotManager(hotspotEngine);
        ViewerMarkupEngine = new MarkupEngine.SphericalViewerMarkupEngine(viewer, new MarkupEngine.JsLocalStorageManager(viewer.JsRuntime));
    }

    /// <summary>
    /// Queues the tiles of every face of the current sub asset at the given level.
    /// </summary>
    internal override void LoadLevel(int level, System.Threading.CancellationToken ct)
    {
        // Without tile counts there are no faces to load, so nothing happens.
        if (TileCountByFaceThenLevel is null)
            return;

        // The outer array's length is the face count: with six entries, faces 0 to 5 are each
        // loaded.
        for (int face = 0; face < TileCountByFaceThenLevel.Length; face++)
        {
            LoadFaceForLevel(Viewer.View.CurrentSubAssetIndex, level, face, ct);
        }
    }
}
