/*
 * Ways to set the maximum point density; PointCloudViewerSettings stores them as an int.
 */
namespace WELSAVEL.R2S.Model
{
    public enum MaximumDensityMethod
    {
        NoneSpecified,
        PercentageOfDistance,
        DistanceBased
    }
}
