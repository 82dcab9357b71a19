using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
namespace WELSAVEL.R2S.Model;

/// <summary>
/// Pointer to move to (and select) another asset.
/// <para/>
/// <see cref="Hotspot"/>s define a point in space, as well as a point in time.
/// They all have a spatial location - if defined as 2D, this is stored as PAN/TILT
/// (in <see cref="XOrPan"/> and <see cref="YOrTilt"/>). Otherwise, it is stored as XYZ,
/// with <see cref="ISpaceTimePoint.Is2D"/> set to false on the <see cref="SpaceTimePoint"/>.
/// <para/>
/// They also have a date time, which juts has to match a valid <see cref="Survey"/>, so that the
/// target asset set for the hotspot can exist at the specified time.
/// <para/>
/// For details on <see cref="Hotspot"/> editing, see <see cref="CloudCompareApp.HotspotEdit"/>.
/// </summary>
public partial class Hotspot : ISpaceTimePoint, IHotspot, IEquatable<Hotspot>
{
    #region Variables
    /// <summary>
    /// Null when the hotspot was built with the parameterless constructor.
    /// </summary>
    private readonly IProjectContext projectContext;
    #endregion // Variables

    #region Properties
    public IId? Id { get; set; }
    /// <summary>
    /// Equality and hashing use this id, not Id.
    /// </summary>
    public HotspotId? HotspotId { get; set; }

    /// <summary>
    /// Gets or sets the asset ID within the current project that this Hotspot links to.
    /// This is an "and" relationship: both the <see cref="TargetAssetId"/> AND the <see cref="SurveyId"/>.
    /// Logically, only one of <see cref="TargetAssetId"/> or <see cref="TargetAssetClassId"/> can be set,
    /// but never both.
    /// </summary>
    public AssetId? TargetAssetId { get; set; }

    /// <summary>
    /// The alternative to TargetAssetId. Set one or the other, never both.
    /// </summary>
    public AssetClassId? TargetAssetClassId { get; set; }

    public AssetId? ParentAssetId { get; set; }

    /// <summary>
    /// Holds pan and tilt when Is2D is true, and X and Y otherwise.
    /// </summary>
    public double? XOrPan { get; set; }
    public double? YOrTilt { get; set; }
    public AssetType? TargetAssetType { get; set; }
    public DateTime? DateTime { get; set; }
    public SurveyId? SurveyId { get; set; }

    public bool Is2D => IsTargetAssetSpherical; //these are synonymous for a hotspot

    /// <summary>
    /// Whether the target asset is spherical (as opposed to Cartesian).
    /// </summary>
    public bool IsTargetAssetSpherical
    {
        get
        {
            // Only these three types count as spherical. A null or any other type is treated as
            // XYZ.
            switch (TargetAssetType)
            {
                case AssetType.Spherical:
                case AssetType.CameraViewpointHemisphere:
                case AssetType.WaterfallCameraViewpoint:
                    return true;
                default:
                    return false;
            }
        }
    }
    #endregion // Properties
}
