using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// Represents the state of the viewer camera
/// </summary>
public partial class ViewState
{
    /// <summary>
    /// Sets the yaw
    /// </summary>
    public double? Yaw { get; set; }

    /// <summary>
    /// Sets the pitch
    /// </summary>
    public double? Pitch { get; set; }

    /// <summary>
    /// Sets the roll
    /// </summary>
    public double? Roll { get; set; }

    /// <summary>
    /// Says whether to move to the view state (instead of just jumping to it)
    /// </summary>
    public bool AnimateTo { get; set; }

    /// <summary>
    /// Sets the zoom
    /// </summary>
    public double? Zoom { get; set; }

    /// <summary>
    /// Sets the view mode (defaults to sphere view)
    /// </summary>
    public ViewMode? ViewMode { get; set; }

    /// <summary>
    /// Sets the view to a particular tag
    /// </summary>
    public TagId? SelectedTagId { get; set; }

    /// <summary>
    /// Sets the view to a particular point cloud
    /// </summary>
    public PointCloudId? PointCloudId { get; set; }
}
