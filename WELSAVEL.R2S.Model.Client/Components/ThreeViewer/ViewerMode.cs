namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// How the viewer answers the user's pointer.
/// </summary>
public enum ViewerMode
{
    /// <summary>
    /// The user looks around and moves.
    /// </summary>
    Normal,

    /// <summary>
    /// The camera stays still, while something (a point being dragged) takes the pointer.
    /// </summary>
    Static,

    /// <summary>
    /// The pointer places measurements.
    /// </summary>
    Measurements,
}
