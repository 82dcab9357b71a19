using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Converts between world positions and positions on the plan a flat image viewer shows.
/// </summary>
public static class PlanCoordinateHelpers
{
    /// <summary>
    /// Gets the position on the plan of a world position, or null when the plan is not placed in the world.
    /// </summary>
    public static Vector3D? ConvertPlanXYZToNDC(FlatImageViewer flatImageViewer, Vector3D position)
    {
        var planDetails = flatImageViewer?.AssetPlanDetails;
        // A null viewer or null details also fail this check, so the transform only ever sees a
        // placed plan.
        if (!CanConvertNdcXYToPlanXYZ(planDetails))
        {
            return null;
        }

        var planPosition = FlatImagePositionUtility.TransformPosition(flatImageViewer.AssetView?.ReferenceAngleRadians, planDetails, position);
        // Z is taken unchanged from the world position.
        return new Vector3D(planPosition.X, planPosition.Y, position.Z);
    }

    /// <summary>
    /// Whether the plan is placed in the world: it has a centre and a scale.
    /// </summary>
    public static bool CanConvertNdcXYToPlanXYZ(AssetPlanDetails? planDetails)
    {
        // The scale must be positive; zero or negative counts as not placed.
        return planDetails is { PlanCenterX: not null, PlanCenterY: not null, MeasurementScale2D: > 0 };
    }
}
