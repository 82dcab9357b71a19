/*
 * Answers position and id queries over the box lists stored at construction. A null list reads as
 * empty, and null boxes and boxes lacking the relevant id are skipped. The id lists are
 * de-duplicated, keeping the order in which ids are first seen.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model
{
    public partial class ProjectBoundingBox
    {
        /// <summary>
        /// The boxes of the assets shown in the second (minimap) viewer: the plans.
        /// </summary>
        public IList<BoundingBox> SecondAssetsBoundingBoxes => planBoundingBoxes ?? new List<BoundingBox>();

        /// <summary>
        /// Returns the first plan whose outline holds the position seen from above, so for
        /// overlapping plans the list order decides; null when no plan does.
        /// </summary>
        public AssetId? GetContainingPlanIdForPosition(Vector3D position) =>
            SecondAssetsBoundingBoxes.FirstOrDefault(box => box?.AssetId != null && box.ContainsHorizontally(position))?.AssetId;

        /// <summary>
        /// Needs full 3D containment, edges included; returns null when no point-cloud box holds
        /// the position.
        /// </summary>
        public BoundingBox GetContainingPointCloudForPosition(Vector3D position) =>
            (pointCloudBoundingBoxes ?? new List<BoundingBox>()).FirstOrDefault(box => box != null && box.Contains(position));

        public IList<PointCloudId> GetPointCloudIds() =>
            (pointCloudBoundingBoxes ?? new List<BoundingBox>()).Where(box => box?.PointCloudId != null)
                .Select(box => box.PointCloudId.Value).Distinct().ToList();

        /// <summary>
        /// Keeps the clouds whose box lies within viewDistance of the position. DistanceTo is 0
        /// inside a box, so a containing cloud passes for any non-negative viewDistance. Boxes
        /// missing an x or y bound give double.MaxValue and are left out unless viewDistance is at
        /// least that large.
        /// </summary>
        public IList<PointCloudId> GetContainingPointCloudIdsForPosition(Vector3D position, double viewDistance) =>
            (pointCloudBoundingBoxes ?? new List<BoundingBox>()).Where(box => box?.PointCloudId != null && box.DistanceTo(position) <= viewDistance)
                .Select(box => box.PointCloudId.Value).Distinct().ToList();

        public IList<ComponentId> GetComponentIds() =>
            (componentBoundingBoxes ?? new List<BoundingBox>()).Where(box => box?.ComponentId != null)
                .Select(box => box.ComponentId.Value).Distinct().ToList();

        /// <summary>
        /// Uses the same distance test as for point clouds; a component outline without heights is
        /// measured from above.
        /// </summary>
        public IList<ComponentId> GetContainingComponentIdsForPosition(Vector3D position, double viewDistance) =>
            (componentBoundingBoxes ?? new List<BoundingBox>()).Where(box => box?.ComponentId != null && box.DistanceTo(position) <= viewDistance)
                .Select(box => box.ComponentId.Value).Distinct().ToList();
    }
}
