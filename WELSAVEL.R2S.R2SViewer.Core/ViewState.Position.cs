/*
 * Holds a view state's optional position and tells which of its optional values are present.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.Core;

public partial class ViewState
{
    /// <summary>
    /// Sets the position
    /// </summary>
    public Vector3D? Position { get; set; }

    public bool HasPosition() => Position.HasValue;

    /// <summary>
    /// Any single angle being set counts as having a rotation.
    /// </summary>
    public bool HasRotation() => Yaw.HasValue || Pitch.HasValue || Roll.HasValue;

    public bool HasZoom() => Zoom.HasValue;
}
