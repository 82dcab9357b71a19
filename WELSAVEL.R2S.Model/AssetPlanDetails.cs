using WELSAVEL.R2S.Model.Source;



namespace WELSAVEL.R2S.Model;

public partial class AssetPlanDetails
{
    #region Variables
    /// <summary>
    /// This is readonly, so only the IProjectContext constructor sets it.
    /// </summary>
    private readonly IProjectContext context;
    #endregion // Variables

    #region Properties

    /// <summary>
    /// Scale (map units per pixel) of the represented asset
    /// This is segini-specific, and will be ignored when the asset type isn't an RSP
    /// </summary>
    public virtual double? MeasurementScale2D { get; set; }
    /// <summary>
    /// Single-precision float
    /// </summary>
    public virtual double? PlanCenterX { get; set; }
    /// <summary>
    /// Single-precision float
    /// </summary>
    public virtual double? PlanCenterY { get; set; }

    /// <summary>
    /// For point cloud default plan, this needs to be 1. 
    /// </summary>
    public double? PlanCenterZ
    {
        // Unlike PlanCenterX and PlanCenterY, this is not virtual, so a subclass cannot override
        // it.
        get;
        set;
    }

    /// <summary>
    /// Single-precision float
    /// </summary>
    public double? PlanOriginRenderPositionX { get; set; }

    /// <summary>
    /// Single-precision float
    /// </summary>
    public double? PlanOriginRenderPositionY { get; set; }

    #endregion // Properties
}
