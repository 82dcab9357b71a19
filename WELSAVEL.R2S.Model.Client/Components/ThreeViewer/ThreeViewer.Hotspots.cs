using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using ThreeCS;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    /// <summary>
    /// The camera the 3D hotspots face.
    /// </summary>
    internal ICamera GetPerspectiveCamera() => (ICamera)Scene?.PrimaryPerspectiveCamera;

    /// <summary>
    /// The camera of the 2D overlay (plans).
    /// </summary>
    internal ICamera GetOverlayCamera() => (ICamera)Scene?.PrimaryOverlay2DCamera;

    /// <summary>
    /// The icon of an asset hotspot: its asset class's icon, else its asset type's.
    /// </summary>
    internal string GetAssetIconResourceName(AssetType assetType, AssetClassId assetClassId) =>
        ProjectAssetClassIconCache.GetIconResourceName(assetClassId) ?? AssetTypeIconHelper.GetAssetTypeIconResourceName(assetType);

    /// <summary>
    /// Icons are fetched through IconCache by project, resource name and size.
    /// </summary>
    internal Task<IGeometry> GetAssetIcon(string resourceName, double iconSize) => IconCache.GetAssetIcon(Project.ResourceId, resourceName, iconSize);

    /// <summary>
    /// A null dataset id is passed on as default(TagDatasetId), the same as for the colours.
    /// </summary>
    internal string GetTagIconResourceName(TagDatasetId? tagDatasetId) =>
        ProjectTagDatasetIconSource.GetIconResourceName(tagDatasetId ?? default);

    internal TagDatasetColoursModel GetTagColours(TagDatasetId? tagDatasetId) =>
        ProjectTagDatasetIconSource.GetTagDatasetColours(tagDatasetId ?? default);

    /// <summary>
    /// The tag hotspot factory receives these methods as delegates, so the camera and icons are
    /// read when the factory asks for them, not when it is created.
    /// </summary>
    internal Task<IGeometry> GetTagIcon(string resourceName, double iconSize) => IconCache.GetTagIcon(Project.ResourceId, resourceName, iconSize);

    /// <summary>
    /// The factory of the 3D tag hotspots: scaled with the zoom on a plan, facing the given camera.
    /// </summary>
    internal R2SViewer.ThreeCS.Drawables.TagHotspot3DDrawableFactory CreateTagHotspotFactory(bool isPlan) =>
        new(R2SViewerInterop, Id, isPlan, isPlan ? GetOverlayCamera : GetPerspectiveCamera, GetTagIcon, GetTagIconResourceName, GetTagColours);
}
