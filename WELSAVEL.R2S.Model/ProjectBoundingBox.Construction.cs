/*
 * Builds a project's bounding-box summary. It keeps the plan, point-cloud and component box lists
 * exactly as given, so the query methods see them, nulls included. From them it computes one box
 * that encloses every box whose coordinates are defined.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class ProjectBoundingBox
    {
        /// <summary>
        /// Holds the bounding boxes of a project's plans, point clouds and components, and the box that encloses them all.
        /// </summary>
        public ProjectBoundingBox(IProjectContext context, IList<BoundingBox> planBoundingBoxes, List<BoundingBox> pointCloudBoundingBoxes, List<BoundingBox> componentBoundingBoxes)
        {
            this.planBoundingBoxes = planBoundingBoxes;
            this.pointCloudBoundingBoxes = pointCloudBoundingBoxes;
            this.componentBoundingBoxes = componentBoundingBoxes;

            // Null lists, null boxes and boxes without defined coordinates are dropped before the
            // union is taken.
            var defined = new[] { planBoundingBoxes, pointCloudBoundingBoxes, componentBoundingBoxes }
                .Where(boxes => boxes != null)
                .SelectMany(boxes => boxes)
                .Where(box => box != null && box.AreCoordinatesDefined)
                .ToList();
            hasValues = defined.Count > 0;
            // On each axis the union takes the smallest minimum and the largest maximum; for
            // example, a plan spanning x 0..10 and a cloud spanning x -2..4 give x -2..10. LINQ
            // Min and Max skip null values, so an axis that no box defines stays null.
            boundingBox = hasValues
                ? new BoundingBox
                {
                    MinWorldX = defined.Min(box => box.MinWorldX),
                    MinWorldY = defined.Min(box => box.MinWorldY),
                    MinWorldZ = defined.Min(box => box.MinWorldZ),
                    MaxWorldX = defined.Max(box => box.MaxWorldX),
                    MaxWorldY = defined.Max(box => box.MaxWorldY),
                    MaxWorldZ = defined.Max(box => box.MaxWorldZ),
                }
                : new BoundingBox();
            // Set even when no box had values; hasValues tells the two cases apart.
            HasLoadedBoundingBoxes = true;
        }
    }
}
