namespace WELSAVEL.R2S.Core.Client.Utility;

/// <summary>
///     Describes the position, rotation and camera height of a placed asset.
/// </summary>
/// <param name="X"> X </param>
/// <param name="Y"> Y </param>
/// <param name="Z"> Z </param>
/// <param name="RotationX"> RotationX </param>
/// <param name="RotationY"> RotationY </param>
/// <param name="RotationZ"> RotationZ </param>
/// <param name="ReferenceAngleRadians"> ReferenceAngleRadians </param>
/// <param name="CameraHeight"> CameraHeight </param>
public record AssetPositionInfo(double X, double Y, double Z, float RotationX, float RotationY, float RotationZ,
    float ReferenceAngleRadians, float CameraHeight);
