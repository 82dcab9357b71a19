namespace WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The near and far clipping distances of a camera.
/// </summary>
public class NearFarOverride(float near, float far)
{
    /// <summary>
    /// Both values are stored as given; their order is not checked.
    /// </summary>
    public float Near { get; } = near;

    public float Far { get; } = far;
}
