using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model
{
    public partial class BoundingBox
    {
        public BoundingBox(IProjectContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// This leaves the project context null.
        /// </summary>
        public BoundingBox()
        {
        }

        /// <summary>
        /// Takes the project context from the given project.
        /// </summary>
        public BoundingBox(Project project)
            : this(project.Context)
        {
        }

        /// <summary>
        /// A bounding box with the values of its data transfer object.
        /// </summary>
        public BoundingBox(BoundingBoxDto box)
        {
            // Copies the identifiers and world coordinates from the DTO; the project context stays
            // null.
            AssetId = box.AssetId;
            PointCloudId = box.PointCloudId;
            PointCloudName = box.PointCloudName;
            PointCloudSurveyDate = box.PointCloudSurveyDate;
            ComponentId = box.ComponentId;
            MinWorldX = box.MinWorldX;
            MinWorldY = box.MinWorldY;
            MinWorldZ = box.MinWorldZ;
            MaxWorldX = box.MaxWorldX;
            MaxWorldY = box.MaxWorldY;
            MaxWorldZ = box.MaxWorldZ;
        }

        /// <summary>
        /// The x-coordinate of the minimum of a component's plan outline.
        /// </summary>
        public double? XMin { get => MinWorldX; set => MinWorldX = value; }

        /// <summary>
        /// The y-coordinate of the minimum of a component's plan outline.
        /// </summary>
        public double? YMin { get => MinWorldY; set => MinWorldY = value; }

        /// <summary>
        /// The x-coordinate of the maximum of a component's plan outline.
        /// </summary>
        public double? XMax { get => MaxWorldX; set => MaxWorldX = value; }

        /// <summary>
        /// The y-coordinate of the maximum of a component's plan outline.
        /// </summary>
        public double? YMax { get => MaxWorldY; set => MaxWorldY = value; }

        public BoundingBoxType BoundingBoxType { get; set; }
    }
}
