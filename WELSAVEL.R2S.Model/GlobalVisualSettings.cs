/*
 * Holds viewer-wide rendering options for point clouds and offers three ready-made presets. The
 * render distance defaults lazily, clamps negatives and raises OnPointCloudRenderDistanceChanged
 * on every assignment. The viewer settings object is created on first read and filled in place by
 * the presets. Each preset property builds a fresh instance per access, so editing one result does
 * not alter later ones.
 */
using System.Text.Json.Serialization;

namespace WELSAVEL.R2S.Model;
public class GlobalVisualSettings
{
    #region Variables
    /// <summary>
    /// Zero means unset: the getter replaces it with 1820.0 on first read, so a stored 0 is never
    /// returned.
    /// </summary>
    private double pointCloudRenderDistance;
    private PointCloudViewerSettings? pointCloudViewerSettings;
    private SpaceTimePointFilterSettings? spaceTimePointFilterSettings;
    #endregion // Variables

    #region Events
    /// <summary>
    /// Raised after each assignment of PointCloudRenderDistance, even when the value is unchanged
    /// or was clamped.
    /// </summary>
    public event EventHandler<EventArgs>? OnPointCloudRenderDistanceChanged;
    #endregion // Events

    #region Properties
    public double PointSize { get; set; } = 1;

    /// <summary> Whether the viewer renderer smooths edges. </summary>
    public bool Antialias { get; set; } = true;

    public double PointCloudRenderDistance
    {
        get
        {
            // Writes the default back into the field, so this getter has a side effect, and a
            // value set or clamped to 0 reads as 1820.0.
            if (pointCloudRenderDistance == 0)
                pointCloudRenderDistance = 1820.0;
            return pointCloudRenderDistance;
        }

        set
        {
            pointCloudRenderDistance = value;

            // Reads through the getter, so an assigned 0 becomes 1820.0 here. A negative such as
            // -8.0 is stored as 0, which later reads as 1820.0.
            if (PointCloudRenderDistance < 0)
                pointCloudRenderDistance = 0;
            // Fires after clamping, so handlers see the final value.
            OnPointCloudRenderDistanceChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public PointCloudViewerSettings PointCloudViewerSettings
    {
        get
        {
            // Created on first access and kept. With no setter, the presets' nested initializers
            // set members on this instance rather than replacing it.
            return pointCloudViewerSettings ??= new PointCloudViewerSettings();
        }
    }

    /// <summary>
    /// Left out of System.Text.Json serialization, so a deserialized instance keeps this property
    /// at null.
    /// </summary>
    [JsonIgnore]
    public SpaceTimePointFilterSettings SpaceTimePointFilterSettings
    {
        get;
        set;
    }
    #endregion // Properties

    #region Constructors
    //Used default visual settings as defined in CloudCompareStaticDefaults as a starting point
    public static GlobalVisualSettings LowSettings => new GlobalVisualSettings
    {
        PointCloudRenderDistance = -8.0,
        SpaceTimePointFilterSettings = new SpaceTimePointFilterSettings
        {
            FilterMinUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0.8, PositiveLimit = 1.2 },
            FilterMaxUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0.8, PositiveLimit = 1.2 },
            OriginalLowerLimitUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0, PositiveLimit = 0 },
            OriginalUpperLimitUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0, PositiveLimit = 0 },
        },
        PointCloudViewerSettings =
        {
            MaximumDensityMethod = (int)MaximumDensityMethod.PercentageOfDistance,
            MaximumDensityPercentage = 2.5,
            MaximumDensityValue = 255, //specific only to DistanceBased method
            PointCloudSize = 1
        }
    };

    /// <summary>
    /// Uses the default render distance and sets all four filter entries to null, unlike the other
    /// two presets.
    /// </summary>
    public static GlobalVisualSettings MediumSettings => new GlobalVisualSettings
    {
        PointCloudRenderDistance = 1820.0,
        SpaceTimePointFilterSettings = new SpaceTimePointFilterSettings
        {
            FilterMinUS = null,
            FilterMaxUS = null,
            OriginalLowerLimitUS = null,
            OriginalUpperLimitUS = null,
        },
        PointCloudViewerSettings =
        {
            MaximumDensityMethod = (int)MaximumDensityMethod.PercentageOfDistance,
            MaximumDensityPercentage = 2.5,
            MaximumDensityValue = 255, //specific only to DistanceBased method
            PointCloudSize = 1
        }  
       
    };

    /// <summary>
    /// Doubles the default render distance to 3640.0 and uses point size 2 with the largest density
    /// value.
    /// </summary>
    public static GlobalVisualSettings HighSettings => new GlobalVisualSettings
    {
        PointCloudRenderDistance = 3640.0,
        SpaceTimePointFilterSettings = new SpaceTimePointFilterSettings
        {
            FilterMinUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0.8, PositiveLimit = 1.2 },
            FilterMaxUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0.8, PositiveLimit = 1.2 },
            OriginalLowerLimitUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0, PositiveLimit = 0 },
            OriginalUpperLimitUS = new SpaceTimePointFilterSetting { RowVersion = null, LimitActive = true, NegativeLimit = 0, PositiveLimit = 0 },
        },
        PointCloudViewerSettings =
        {
            MaximumDensityMethod = (int)MaximumDensityMethod.NoneSpecified,
            MaximumDensityPercentage = 99.99,
            MaximumDensityValue = 65535, //maximum possible value (specific only to DistanceBased method)
            PointCloudSize = 2
        }
    };
    #endregion // Constructors
}
