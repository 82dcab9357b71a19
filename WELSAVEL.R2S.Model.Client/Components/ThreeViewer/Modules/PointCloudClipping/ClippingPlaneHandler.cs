using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping
{
    /// <summary>
    /// Clips the point clouds of a viewer to the planes of a box (a clip area).
    /// </summary>
    public class ClippingPlaneHandler
    {
        private readonly PointCloudViewer pointCloudViewer;

        public ClippingPlaneHandler(PointCloudViewer pointCloudViewer)
        {
            this.pointCloudViewer = pointCloudViewer;
        }

        /// <summary>
        /// How the clip area is chosen.
        /// </summary>
        public PointCloudClippingPlaneTypeEnum UsedClippingPlaneType { get; set; } = PointCloudClippingPlaneTypeEnum.disabled;

        /// <summary>
        /// The range (in metres) around the camera the points are shown in; 0 for no range.
        /// </summary>
        public double ClippingSize { get; set; }

        /// <summary>
        /// Clips the point clouds to the box, or shows them whole when there is no box.
        /// </summary>
        public Task SetClippingPlanes(BoundingBox? boundingBox)
        {
            // A null box, or one without defined coordinates, clears the clip instead of clipping,
            // so the Value reads below only run past this check.
            if (boundingBox is not { AreCoordinatesDefined: true })
            {
                return this.pointCloudViewer.ClearClip();
            }

            // The volume is passed as centre and extents. For example, X from 2 to 6 gives centre
            // 4 and width 4, and the same holds for Y and Z.
            var center = new Vector3D(
                (boundingBox.MinWorldX!.Value + boundingBox.MaxWorldX!.Value) / 2,
                (boundingBox.MinWorldY!.Value + boundingBox.MaxWorldY!.Value) / 2,
                (boundingBox.MinWorldZ!.Value + boundingBox.MaxWorldZ!.Value) / 2);

            return this.pointCloudViewer.ClipVolume(
                center,
                boundingBox.MaxWorldX.Value - boundingBox.MinWorldX.Value,
                boundingBox.MaxWorldY.Value - boundingBox.MinWorldY.Value,
                boundingBox.MaxWorldZ.Value - boundingBox.MinWorldZ.Value);
        }

        /// <summary>
        /// Clips the point clouds to the box of the selection.
        /// </summary>
        public Task SetClippingPlanesBySelectionAsync(BoundingBox? boundingBox) => this.SetClippingPlanes(boundingBox);
    }
}
