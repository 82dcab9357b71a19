using WELSAVEL.R2S.Core.DataTransfer;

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

    /// <summary>
    /// Whether the view can switch between its image and the point cloud (false when the asset has only one of them).
    /// </summary>
    public bool CanToggleViewMode { get; set; } = true;

    /// <summary>
    /// Whether the view shows a gaussian-splat model of the space.
    /// </summary>
    public bool IsSpatialSplatMode { get; set; }

    /// <summary>
    /// Whether the image shown is not a flat panorama (on which nothing can be measured).
    /// </summary>
    public bool IsNotPanorama { get; set; } = true;

    /// <summary>
    /// The camera's rotation in radians: x = pitch, y = roll, z = yaw.
    /// </summary>
    public Vector3D Rotation => new(Pitch, Roll, Yaw);
}
