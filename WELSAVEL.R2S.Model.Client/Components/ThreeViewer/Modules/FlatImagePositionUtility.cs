using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

/// <summary>
/// Places world positions on a plan image.
/// </summary>
public static class FlatImagePositionUtility
{
    /// <summary>
    /// Gets the position on the plan of a world position: its offset from the plan's centre, turned by the reference angle
    /// (clockwise, as image pans are) and divided by the plan's measurement scale (metres per plan unit).
    /// A plan without a centre or a scale is taken as centred on the origin at one metre per unit.
    /// </summary>
    public static Vector2D TransformPosition(double? referenceAngleRadians, AssetPlanDetails planDetails, Vector3D position)
    {
        var x = position.X - (planDetails?.PlanCenterX ?? 0);
        var y = position.Y - (planDetails?.PlanCenterY ?? 0);
        // A missing, zero or negative scale falls back to one metre per unit, so the division
        // below never divides by zero.
        var scale = planDetails?.MeasurementScale2D is > 0 ? planDetails.MeasurementScale2D.Value : 1;
        var angle = referenceAngleRadians ?? 0;
        var cos = Math.Cos(angle);
        var sin = Math.Sin(angle);
        // Example: an offset of (2, 0), an angle of π/2 and a scale of 2 give (0, -1).
        return new Vector2D((x * cos + y * sin) / scale, (y * cos - x * sin) / scale);
    }
}
