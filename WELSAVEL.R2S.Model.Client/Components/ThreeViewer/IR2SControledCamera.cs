namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// A camera that the user can steer with an interaction control.
/// </summary>
public interface IR2SControledCamera
{
    /// <summary>
    /// Whether the user is steering the camera right now.
    /// </summary>
    bool IsInteractionControlActive { get; }
}
