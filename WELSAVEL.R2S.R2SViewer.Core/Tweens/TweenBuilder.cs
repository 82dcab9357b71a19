/*
 * Stores nullable start and end yaw, pitch, roll and zoom plus a duration, settable only inside
 * the class; MoveAndRotateTween leaves any such value untouched when its start or end is null.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.Core.Tweens;

/// <summary>
/// Used to build tween objects
/// </summary>
public partial class TweenBuilder
{
    private const float TargetSpeed = 1.4f;

    public double? StartYaw { get; private set; }
    public double? StartPitch { get; private set; }
    public double? StartRoll { get; private set; }
    public double? StartZoom { get; private set; }
    public double? EndYaw { get; private set; }
    public double? EndPitch { get; private set; }
    public double? EndRoll { get; private set; }
    public double? EndZoom { get; private set; }

    public TimeSpan Duration { get; private set; }

}
