namespace WELSAVEL.R2S.R2SViewer.Core;

public partial class View
{
    /// <summary>
    /// A view that only carries settings to apply to another view (as in a URL view state).
    /// </summary>
    public View()
        : this(null)
    {
    }

    /// <summary>
    /// How fast the keyboard moves the camera, in metres per second.
    /// </summary>
    public double MoveSpeed { get; set; }

    /// <summary>
    /// The near and far planes to use instead of the camera's own, if set.
    /// </summary>
    public NearFarOverride? NearFarOverride { get; set; }
}
