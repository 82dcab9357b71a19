using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.PointClouds
{
    public partial class PointCloud
    {
        /// <summary>
        /// The middle of the point cloud's extent on the ground plane, when its extent is known.
        /// </summary>
        public Vector3D? XyzPosition =>
            BoundingBox is { XMin: { } xMin, XMax: { } xMax, YMin: { } yMin, YMax: { } yMax }
                ? new Vector3D((xMin + xMax) / 2, (yMin + yMax) / 2, 0)
                : null;
    }
}
