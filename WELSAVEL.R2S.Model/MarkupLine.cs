using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// Represents a <see cref="Measurement"/> that is specifically a line.
/// <para/>
/// These measurements are 2D measurements, created in Calibration.
/// </summary>
/// <remarks>While <see cref="MarkupPolygon"/>s are also 2D measurements, these
/// markup lines could be put in either the "Measurements" or the new "Map Markups and Measurements" views.
/// </remarks>
public partial class MarkupLine : IAssociatedAsset
{
    private readonly IProjectContext context;

    #region Id properties
    public MarkupLineId? MarkupLineId { get; set; }
    public Guid ResourceId { get; set; }
    /// <summary>
    /// Stored directly, unlike MarkupPolygon, whose ProjectId is read from the context.
    /// </summary>
    public ProjectId? ProjectId { get; set; }
    #endregion // Id properties

    #region Polygon properties
    /// <summary>
    /// Gets or sets the ID of the parent asset.
    /// </summary>
    public AssetId? ParentAssetId { get; set; }

    /// <summary>
    /// Gets or sets the ID for the Associated Asset.
    /// <para/>
    /// Only one of <see cref="AssociatedAssetId"/> or <see cref="AssociatedTagId"/> should be set, or neither.
    /// </summary>
    public AssetId? AssociatedAssetId { get; set; }
    public TagId? AssociatedTagId { get; set; }
    #endregion // Polygon properties

    #region Specific object properties
    public int Colour { get; set; }

    public int LineWidth { get; set; }

    public bool IsHeadArrowVisible { get; set; }

    /// <summary>
    /// Head and tail each hold one end of the line, in the same X/Y or pan/tilt form used by the
    /// XOrPan and YOrTilt names elsewhere.
    /// </summary>
    public double HeadXOrPan { get; set; }

    public double HeadYOrTilt { get; set; }

    public int HeadArrowWidth { get; set; }

    public int HeadArrowLength { get; set; }

    public bool IsTailArrowVisible { get; set; }

    public double TailXOrPan { get; set; }

    public double TailYOrTilt { get; set; }

    public int TailArrowWidth { get; set; }

    public int TailArrowLength { get; set; }

    /// <summary>
    /// Gets or sets the stack ordering for this marker line, or null if not present.
    /// </summary>
    public int? ZIndex { get; set; }
    #endregion // Specific object properties

    #region Specific derived properties
    /// <summary>
    /// Nullable, unlike the RowVersion on MarkupPolygon and Measurement.
    /// </summary>
    public byte[]? RowVersion { get; set; }
    #endregion // Specific derived properties
}
