using System;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.PointClouds
{
    /// <summary>
    /// This is the first implemenation of a generalized minimal viable binary scan file draft.
    /// </summary>
    public partial class PointCloud
    {
        /// <summary>
        /// Injected project context manager.
        /// </summary>
        readonly IProjectContext projectContext;

        /// <summary>
        /// Get the project resource id respective to the current scope.
        /// </summary>
        public virtual Guid ProjectResourceId => this.projectContext.ResourceId;

        /// <summary>
        /// File Path to binary data.
        /// </summary>
        public virtual string Path { get; set; }

        /// <summary>
        /// File point cloud id.
        /// </summary>
        public PointCloudId? PointCloudId { get; set; }

        /// <summary>
        /// File resource id.
        /// </summary>
        public Guid? ResourceId { get; set; }

        /// <summary>
        /// File Name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// File Date.
        /// </summary>
        public virtual DateTime Date { get; set; }

        /// <summary>
        /// The projected bounding box for the component in the project's native CRS.
        /// </summary>
        public BoundingBox BoundingBox { get; set; }
    }
}
