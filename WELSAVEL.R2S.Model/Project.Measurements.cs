namespace WELSAVEL.R2S.Model
{
    public partial class Project
    {
        /// <summary>
        /// Whether heights and depths can be measured: the project has point clouds, so positions have a real height.
        /// </summary>
        public bool CanMeasureHeightDepth => cachedProjectBoundingBox?.HasAnyLoadedPointCloudBoundingBoxes == true;
    }
}
