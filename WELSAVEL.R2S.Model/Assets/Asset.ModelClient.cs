/*
 * Links an asset to its 3D model data: the component it shows, its poster size and the point
 * clouds aligned with it. The id-based getters forward to the project context's sources and throw
 * when AssetId is null. LoadPointCloudMetadata sets PointCloudStatus and PointCloudMetadata
 * together, so until it runs they read Unknown and null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Assets
{
    public partial class Asset
    {
        /// <summary>
        /// The 3D model component the asset shows, if any.
        /// </summary>
        public ComponentId? ComponentId { get; set; }

        public PosterManifest? PosterManifest { get; set; }

        /// <summary>
        /// Whether a point cloud aligned with the asset is available (known after <see cref="LoadPointCloudMetadata"/>).
        /// </summary>
        public AssetStatus PointCloudStatus { get; set; }

        public PointCloudMetadata? PointCloudMetadata { get; set; }

        public bool IsPointCloudType() => AssetType == AssetType.PointCloud;

        public Task<AssetView> GetAssetView() => projectContext.Assets.GetAssetView(AssetId!.Value);

        public Task<AssetPlanDetails> GetAssetPlanDetails() => projectContext.Assets.GetAssetPlanDetails(AssetId!.Value);

        public Task<IList<AssetMetadata>> GetMetadata() => projectContext.AssetMetadata.GetAssetMetadata(this);

        /// <summary>
        /// Loads the status and extent of the point clouds aligned with the asset.
        /// </summary>
        public async Task LoadPointCloudMetadata()
        {
            // Without an id there is nothing to look up, so status and metadata keep their current
            // values.
            if (AssetId == null) return;

            var pointClouds = (await projectContext.PointClouds.GetAlignedPointCloudsForAsset(AssetId.Value)).ToList();
            // Keeps only boxes whose AreCoordinatesDefined is true; the .Value reads below rely on
            // that filter.
            var boxes = pointClouds.Select(pointCloud => pointCloud.BoundingBox).Where(box => box?.AreCoordinatesDefined == true).ToList();

            // Available as soon as one aligned cloud exists, even if none of them has a usable
            // box.
            PointCloudStatus = pointClouds.Count > 0 ? AssetStatus.Available : AssetStatus.Unavailable;
            // The extent is the union of the boxes: on each axis, the smallest minimum and the
            // largest maximum. For example, boxes spanning x 0..5 and x 3..9 give BoxMin.X 0 and
            // BoxMax.X 9. With no usable box, the metadata has both corners null.
            PointCloudMetadata = boxes.Count == 0
                ? new PointCloudMetadata()
                : new PointCloudMetadata
                {
                    BoxMin = new Vector3D(boxes.Min(box => box.MinWorldX.Value), boxes.Min(box => box.MinWorldY.Value), boxes.Min(box => box.MinWorldZ.Value)),
                    BoxMax = new Vector3D(boxes.Max(box => box.MaxWorldX.Value), boxes.Max(box => box.MaxWorldY.Value), boxes.Max(box => box.MaxWorldZ.Value)),
                };
        }
    }
}
