/*
 * Builds a point cloud, keeping the given project context in projectContext.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.PointClouds
{
    public partial class PointCloud
    {
        public PointCloud(IProjectContext context)
        {
            this.projectContext = context;
        }
    }
}
