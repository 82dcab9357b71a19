using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// Represents the subset of information for <see cref="Annotation"/>s that is sufficient to display useful values
/// on a search page (both global and project-specific).
/// </summary>
public class AnnotationSearchModel : IAnnotationCard
{
    private readonly IProjectContext context;

    #region Id properties
    /// <summary>
    /// Markup polygon and measurement ids sit side by side, like MarkupType and MeasurementType,
    /// and either may be null.
    /// </summary>
    public MarkupPolygonId? MarkupPolygonId { get; set; }
    public MeasurementId? MeasurementId { get; set; }

    /// <summary>
    /// Gets or sets the internal resource ID as used by the calibration server (corresponds to a
    /// <see cref="Measurement.ResourceId"/> or <see cref="MarkupPolygon.ResourceId"/>).
    /// </summary>
    public Guid ResourceId { get; set; }
    /// <summary>
    /// This has no setter, so it cannot be assigned through an object initializer.
    /// </summary>
    public ProjectId? ProjectId { get; }
    #endregion // Id properties

    #region Specific object properties
    /// <summary>
    /// Gets or sets the name of the measurement.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the measurement.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the markup type.
    /// Can be null if the <see cref="MeasurementType"/> is set.
    /// </summary>
    public MarkupType? MarkupType { get; set; }

    /// <summary>
    /// Gets or sets the measurement type.
    /// Can be null if the <see cref="MarkupType"/> is set.
    /// </summary>
    public MeasurementType? MeasurementType { get; set; }

    /// <summary>
    /// Gets or sets the created by user ID.
    /// </summary>
    public int? CreatedByUserId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the measurement appears for the public.
    /// </summary>
    public bool IsPublic { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the measurement is locked from any change.
    /// </summary>
    public bool IsLocked { get; set; }

    /// <summary>
    /// Gets or sets the ID of the associated asset.
    /// <para/>
    /// Note: currently, while measurements can be joined to multiple assets,
    /// polygon markups can only be joined to one.
    /// </summary>
    public AssetId? ParentAssetId { get; set; }

    /// <summary>
    /// Gets or sets the type of the associated asset.
    /// </summary>
    public AssetType? AssetType { get; set; }
    #endregion // Specific object properties

    #region Specific derived properties
    /// <summary>
    /// These derived values place the annotation on an asset: pan and tilt on its image, and
    /// Position in world coordinates.
    /// </summary>
    public AssetId? AssetId { get; set; }
    public double? Pan { get; set; }
    public double? Tilt { get; set; }
    public WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; set; }
    #endregion // Specific derived properties
}
