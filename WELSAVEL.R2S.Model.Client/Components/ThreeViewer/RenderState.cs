namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Render shares Force's value, so the two compare equal and a switch can list only one of them.
/// </summary>
enum RenderState
{
    /// <summary>
    /// The renderer should be allowed to decide whether or not to request another
    /// frame based on its internal criteria
    /// </summary>
    Default,

    /// <summary>
    /// If set, the renderer should render a frame regardless of other criteria
    /// </summary>
    Force,

    /// <summary>
    /// If set, the renderer should not render a frame regardless of other criteria
    /// </summary>
    Suspend,

    /// <summary>
    /// The older name of <see cref="Force"/>.
    /// </summary>
    Render = Force
}
