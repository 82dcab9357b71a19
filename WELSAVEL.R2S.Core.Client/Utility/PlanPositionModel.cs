namespace WELSAVEL.R2S.Core.Client.Utility;


/// <summary>
/// Represents the positional and scaling information for a plan, including world coordinates, center points, and
/// measurement scale.
/// </summary>
public class PlanPositionModel
{
    public double? MinWorldX { get; set; }

    public double? MinWorldY { get; set; }

    public double? MinWorldZ { get; set; }

    public double? MaxWorldX { get; set; }

    public double? MaxWorldY { get; set; }

    public double? MaxWorldZ { get; set; }

    public double? PlanCenterX { get; set; }

    public double? PlanCenterY { get; set; }

    public double? MeasurementScale2D { get; set; }

    /// <summary>
    /// Radians and degrees are stored separately, and nothing keeps them in agreement. Null on any
    /// property means not set.
    /// </summary>
    public float? ReferenceAngleRadians { get; set; }

    public float? ReferenceAngleDegrees { get; set; }
}
