/*
 * Holds the bounding boxes of a project's plans, point clouds and components beside an overall
 * box, with flags reporting whether any were loaded.
 */
using System.Collections;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model
{
    public partial class ProjectBoundingBox
    {

        private readonly BoundingBox boundingBox;

        private readonly IList<BoundingBox> planBoundingBoxes;

        private readonly List<BoundingBox> pointCloudBoundingBoxes;

        private readonly List<BoundingBox> componentBoundingBoxes;

        private bool hasValues;

        public virtual BoundingBox OverallBoundingBox => boundingBox;

        public IList<BoundingBox> PlanBoundingBoxes => planBoundingBoxes;

        public List<BoundingBox> PointCloudBoundingBoxes => pointCloudBoundingBoxes;

        public List<BoundingBox> ComponentBoundingBoxes => componentBoundingBoxes; 

        /// <summary>
        /// A null list and an empty list both give false, while a list of two boxes gives true; the
        /// component flag follows the same rule.
        /// </summary>
        public bool HasAnyLoadedPointCloudBoundingBoxes => pointCloudBoundingBoxes == null ? false : pointCloudBoundingBoxes.Count > 0;

        public bool HasAnyLoadedComponentBoundingBoxes => componentBoundingBoxes == null ? false : componentBoundingBoxes.Count > 0;

        /// <summary>
        /// Set independently of the lists, so it can disagree with the two flags above.
        /// </summary>
        public bool HasLoadedBoundingBoxes { get; set; }
    }
}
