using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;



namespace WELSAVEL.R2S.Model;

/// <summary>
/// Describes an axis-aligned bounding box encompassing a set of point cloud point.
/// <para/>
/// If this is present, it is preferred over the <see cref="PointCloudRegion"/> to use as the bounds
/// for a point cloud.
/// </summary>
public partial class BoundingBox
{
    #region Variables
    /// <summary>
    /// Only the IProjectContext and Project constructors set this; it is null otherwise.
    /// </summary>
    private readonly IProjectContext context;
    #endregion // Variables

    #region Properties
    public AssetId? AssetId { get; set; }
    public PointCloudId? PointCloudId { get; set; }
    public string PointCloudName { get; set; }
    public DateTime? PointCloudSurveyDate { get; set; }

    /// <summary>
    /// Gets or sets the component ID within it's point cloud - used to quickly determine if a bounding box
    /// pertains to a specific component within a point cloud, without needing to open the point cloud and
    /// iterate over its components.
    /// </summary>
    public ComponentId? ComponentId { get; set; }

    /// <summary>
    /// The x-coordinate of the minimum in world coordinates, i.e. "XComponentMin"
    /// </summary>
    public double? MinWorldX { get; set; }

    /// <summary>
    /// The y-coordinate of the minimum in world coordinates, i.e. "YComponentMin"
    /// </summary>
    public double? MinWorldY { get; set; }

    /// <summary>
    /// The z-coordinate of the minimum in world coordinates, i.e. "ZComponentMin"
    /// </summary>
    public double? MinWorldZ { get; set; }

    /// <summary>
    /// The x-coordinate of the maximum in world coordinates, i.e. "XComponentMax"
    /// </summary>
    public double? MaxWorldX { get; set; }

    /// <summary>
    /// The y-coordinate of the maximum in world coordinates, i.e. "YComponentMax"
    /// </summary>
    public double? MaxWorldY { get; set; }

    /// <summary>
    /// The z-coordinate of the maximum in world coordinates, i.e. "ZComponentMax"
    /// </summary>
    public double? MaxWorldZ { get; set; }

    /// <summary>
    /// For some point clouds with essentially no components, the component bounds are not useful,
    /// and BELTAFENCalibrationServer does not define this Bounding Box.
    /// </summary>
    public bool AreCoordinatesDefined
    {
        get
        {
            // All six coordinates must be set. ContainsHorizontally and Contains return false
            // otherwise, and LoadPointCloudMetadata skips such boxes.
            return MinWorldX != null
                && MinWorldY != null
                && MinWorldZ != null
                && MaxWorldX != null
                && MaxWorldY != null
                && MaxWorldZ != null;
        }
    }
    #endregion // Properties
}
