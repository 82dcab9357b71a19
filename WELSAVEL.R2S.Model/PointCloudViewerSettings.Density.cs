namespace WELSAVEL.R2S.Model
{
    public partial class PointCloudViewerSettings
    {
        /// <summary>
        /// How the maximum point density is set: a <see cref="Model.MaximumDensityMethod"/> value.
        /// </summary>
        public int MaximumDensityMethod { get; set; }

        /// <summary>
        /// No range is enforced on the density percentage or value here.
        /// </summary>
        public double MaximumDensityPercentage { get; set; }

        public int MaximumDensityValue { get; set; }
    }
}
