using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// Measuring with the two cameras of an asset, one above the other: a point picked in the lower image and again in the
/// upper one is where the two lines of sight meet.
/// </summary>
internal static partial class MeasurementHelper
{
    /// <summary>
    /// How far apart (in radians) the pans of one point seen by the two cameras may be.
    /// </summary>
    private const double MaximumPanDifference = 5 * Math.PI / 180;

    /// <summary>
    /// Gets the horizontal distance from the cameras to the point both see, from the tilts at which the lower and the
    /// upper camera see it and the height between the cameras: tan(lower tilt) - tan(upper tilt) = height / distance.
    /// </summary>
    /// <param name="lowerPanAndTilt">Pan (X) and tilt (Y) of the point in the lower image.</param>
    /// <param name="upperPanAndTilt">Pan (X) and tilt (Y) of the point in the upper image.</param>
    /// <param name="heightOffset">The height of the upper camera above the lower one, in metres.</param>
    public static double GetDistanceToIntersectingPoint(Vector2D lowerPanAndTilt, Vector2D upperPanAndTilt, float heightOffset)
    {
        // Equal tilts make the divisor zero, which gives infinity or NaN;
        // AreTiltAnglesValidForDistance rules that out. For example, a height offset of 1, a lower
        // tilt of 0 and an upper tilt of -π/4 give 1 / (0 - (-1)) = 1.
        return heightOffset / (Math.Tan(lowerPanAndTilt.Y) - Math.Tan(upperPanAndTilt.Y));
    }

    /// <summary>
    /// Gets the point seen at the given pan and tilt from the view position, at the given horizontal distance.
    /// The pan is the image's; the reference angle turns it to the world's.
    /// </summary>
    public static Vector3D GetIntersectingPoint(Vector3D viewPosition, Vector2D panAndTilt, double referenceAngle, double distance)
    {
        // Subtracting the reference angle turns the image pan into a world bearing. X takes the
        // sine and Y the cosine, so a pan of 0 points along +Y. The height above the view is
        // distance × tan(tilt).
        var pan = panAndTilt.X - referenceAngle;
        return viewPosition + new Vector3D(distance * Math.Sin(pan), distance * Math.Cos(pan), distance * Math.Tan(panAndTilt.Y));
    }

    /// <summary>
    /// The lower camera sees a point higher than the upper camera does; otherwise the lines of sight do not meet in front.
    /// </summary>
    public static bool AreTiltAnglesValidForDistance(double lowerTilt, double upperTilt)
    {
        // Tilts of ±π/2 are excluded because their tangent has no finite value. Requiring the
        // lower tilt to be greater keeps the divisor in GetDistanceToIntersectingPoint positive.
        return Math.Abs(lowerTilt) < Math.PI / 2 && Math.Abs(upperTilt) < Math.PI / 2 && lowerTilt > upperTilt;
    }

    /// <summary>
    /// The cameras are one above the other, so both see a point at (nearly) the same pan.
    /// </summary>
    public static bool ArePanAnglesValidForDistance(double lowerPan, double upperPan)
    {
        // The difference is restricted to ±π before it is compared, so a pair of pans on either
        // side of the wrap-around is measured the short way round.
        return Math.Abs(Radians.RestrictToPi(lowerPan - upperPan)) <= MaximumPanDifference;
    }

    /// <summary>
    /// Gets the length of a measurement line in metres, or null while it lacks an end. Lines measured on a plan have
    /// world positions too (the plan's pointer position is turned to the world's, scale included).
    /// </summary>
    public static double? CalculateDistance(MeasurementLine line, Asset asset, bool isPointCloudBased)
    {
        // Both ends are needed. The asset and isPointCloudBased do not change the result here.
        if (line.LowerMeasurementPoint1 is not { } start || line.LowerMeasurementPoint2 is not { } end)
        {
            return null;
        }

        return Vector3D.Distance(start, end);
    }

    /// <summary>
    /// Gets the world point under a position in normalised device coordinates, halfway into the camera's depth
    /// (as three.js' Vector3.unproject does).
    /// </summary>
    public static Vector3D Unproject(R2SViewerInterop r2sViewerInterop, Vector2 mouse, IR2SPerspectiveCamera? camera)
    {
        if (camera is null)
        {
            // Without a camera this returns the origin and does not throw.
            return Vector3D.Zero;
        }

        // In NDC, a z of 0.5 lies between the near plane (-1) and the far plane (1); a w of 1
        // makes the vector a point.
        var view = Transform(new Vector4(mouse.X, mouse.Y, 0.5f, 1), camera.ProjectionMatrixInverse);
        var world = Transform(new Vector4(view, 1), camera.MatrixWorld);
        return new Vector3D(world.X, world.Y, world.Z);
    }

    private static Vector3 Transform(Vector4 point, Matrix4x4 matrix)
    {
        var result = Vector4.Transform(point, matrix);
        // Dividing by w undoes the perspective. A w of 0 is divided by 1 so that it never divides
        // by zero.
        return new Vector3(result.X, result.Y, result.Z) / (result.W == 0 ? 1 : result.W);
    }
}
