using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.PointClouds;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Loaders and queries the model-client viewer (ThreeViewer and its modules) uses on an asset.
    /// </summary>
    public partial class Asset
    {
        /// <summary> Ask about image type: a spherical (360°) image. </summary>
        public bool IsSphericalImage => this.IsSpherical;

        /// <summary> Ask about image type: a flat image file. </summary>
        public bool IsImageFile => this.IsImage;

        /// <summary> Ask about image type: a panoramic image. </summary>
        public bool IsPanoramicImage => this.AssetType == AssetType.Panorama;

        /// <summary> The file name the asset was uploaded with (its name). </summary>
        public string FileName => this.Name;

        /// <summary> Whether a point cloud aligned with the asset is available (known after <see cref="LoadPointCloudMetadata"/>). </summary>
        public bool HasPointCloud => this.PointCloudStatus == AssetStatus.Available;

        /// <summary> The name to show: the asset name without file extension and surrounding blanks. </summary>
        public string CleanName() => string.IsNullOrWhiteSpace(this.Name) ? string.Empty : Path.GetFileNameWithoutExtension(this.Name.Trim());

        /// <summary> Size and tiling of the asset's image file. </summary>
        public Task<AssetFileInfo> GetFileInfo() => this.projectContext.AssetImageData.GetAssetFileInfo(this);

        /// <summary> Extent of the asset in world coordinates. </summary>
        public Task<BoundingBox> GetBoundingBox() => this.projectContext.Assets.GetBoundingBox(this);

        /// <summary> Markup polygons drawn on this asset. </summary>
        public Task<IEnumerable<MarkupPolygon>> GetPolygons() => this.projectContext.Markups.GetPolygonsForAsset(this);

        /// <summary> Markup lines drawn on this asset. </summary>
        public Task<IEnumerable<MarkupLine>> GetLines() => this.projectContext.Markups.GetLinesForAsset(this);

        /// <summary> The 2D hotspots of this asset and the 3D hotspots within the radius (same as <see cref="GetHotspots"/>). </summary>
        public Task<IEnumerable<Hotspot>> Get2DAnd3DHotspots(double hotspotRadius) => this.GetHotspots(hotspotRadius);

        /// <summary> The 2D tags of this asset and the 3D tags within the radius (same as <see cref="GetTagHotspots"/>). </summary>
        public Task<IEnumerable<TagHotspot>> GetTag2DAnd3DHotspots(double hotspotRadius) => this.GetTagHotspots(hotspotRadius);

        /// <summary> How the hotspots on this asset are placed (their radius). </summary>
        public Task<AssetHotspotPlacementConfig> GetAssetHotspotPlacementConfig() => this.projectContext.Assets.GetAssetHotspotPlacementConfig(this);

        /// <summary> Point clouds aligned with this asset. </summary>
        public Task<IEnumerable<PointCloud>> GetAlignedPointClouds() => this.projectContext.PointClouds.GetAlignedPointCloudsForAsset(this.AssetId!.Value);

        /// <summary> The photographic assets of this asset's survey (none when it has no survey). </summary>
        public async Task<IList<Asset>> GetPhotographicAssetsInSurvey() =>
            this.SurveyId is { } surveyId ? await this.projectContext.Surveys.GetPhotographicAssets(surveyId) : new List<Asset>();
    }
}
