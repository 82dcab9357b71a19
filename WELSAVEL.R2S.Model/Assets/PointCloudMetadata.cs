using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// The extent of the point cloud aligned with an asset.
    /// </summary>
    public class PointCloudMetadata
    {
        /// <summary>
        /// Both stay null when no aligned point cloud has a complete bounding box.
        /// </summary>
        public Vector3D? BoxMin { get; set; }

        public Vector3D? BoxMax { get; set; }
    }
}
