using System.Globalization;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public static class MeasurementEngineHelpers
{
    /// <summary>
    /// The position as text, to the nearest millimetre; plans and projections have no height.
    /// </summary>
    public static string GetClosestStringRepresentation(bool isPlan, Vector3D position, bool isProjection)
    {
        // The current culture sets the decimal separator: 1.23456 shows as 1.235, or as 1,235 in a
        // culture that uses a comma.
        var culture = CultureInfo.CurrentCulture;
        var x = position.X.ToString("0.000", culture);
        var y = position.Y.ToString("0.000", culture);
        if (isPlan || isProjection)
        {
            return $"X: {x}, Y: {y}";
        }

        return $"X: {x}, Y: {y}, Z: {position.Z.ToString("0.000", culture)}";
    }
}
