namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Bounding box with 2D plan positioning properties for plan visualization
/// </summary>
public class BasicPlanPositionDto
{
    /// <summary>
    /// These world bounds copy BasicBoundingBoxDto field for field; the plan fields below use
    /// pixels and radians, not world units.
    /// </summary>
    public double? MinWorldX { get; set; }
    public double? MinWorldY { get; set; }
    public double? MinWorldZ { get; set; }
    
    public double? MaxWorldX { get; set; }
    public double? MaxWorldY { get; set; }
    /// <summary>
    /// Below, a MeasurementScale2D of 0 marks an unscaled plan; check for it before dividing by it.
    /// </summary>
    public double? MaxWorldZ { get; set; }
    
    /// <summary>
    /// Center X coordinate of the plan in pixels
    /// </summary>
    public double? PlanCenterX { get; set; }
    
    /// <summary>
    /// Center Y coordinate of the plan in pixels
    /// </summary>
    public double? PlanCenterY { get; set; }
    
    /// <summary>
    /// Measurement scale for 2D positioning (scale of measurement, 0 if plan not scaled)
    /// </summary>
    public double? MeasurementScale2D { get; set; }
    
    /// <summary>
    /// The angle in radians of the reference line from pixel coordinates of the plan
    /// </summary>
    public float? ReferenceAngleRadians { get; set; }
}
