using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.Core.Tweens;

public partial class TweenBuilder
{
    public Vector3D? StartPosition { get; private set; }
    public Vector3D? EndPosition { get; private set; }

    /// <summary>
    /// Starts a tween from the current attitude of a view
    /// </summary>
    public static TweenBuilder From(View view)
    {
        // Copies the current position, angles and zoom; no end values are set.
        return new TweenBuilder
        {
            StartPosition = view.Position,
            StartYaw = view.Yaw,
            StartPitch = view.Pitch,
            StartRoll = view.Roll,
            StartZoom = view.Zoom,
        };
    }

    /// <summary>
    /// Starts a tween from a view state
    /// </summary>
    public static TweenBuilder From(ViewState viewState)
    {
        return new TweenBuilder
        {
            StartPosition = viewState.Position,
            StartYaw = viewState.Yaw,
            StartPitch = viewState.Pitch,
            StartRoll = viewState.Roll,
            StartZoom = viewState.Zoom,
        };
    }

    /// <summary>
    /// Sets the attitude the tween ends at; values left null are not tweened
    /// </summary>
    public TweenBuilder To(Vector3D? position = null, double? yaw = null, double? pitch = null, double? roll = null, double? zoom = null)
    {
        // Replaces every end value, so a later call clears any value it leaves out.
        EndPosition = position;
        EndYaw = yaw;
        EndPitch = pitch;
        EndRoll = roll;
        EndZoom = zoom;
        return this;
    }

    /// <summary>
    /// Sets the attitude the tween ends at from a view state
    /// </summary>
    public TweenBuilder To(ViewState viewState)
    {
        return To(viewState.Position, viewState.Yaw, viewState.Pitch, viewState.Roll, viewState.Zoom);
    }

    /// <summary>
    /// Tweens linearly over the given duration
    /// </summary>
    public TweenBuilder LinearEasing(TimeSpan duration)
    {
        Duration = duration;
        return this;
    }

    /// <summary>
    /// Sets the duration from the distance travelled at the target speed (metres per second),
    /// never longer than the given maximum; a tween that does not move takes the maximum.
    /// </summary>
    public TweenBuilder AutoTime(TimeSpan maximum)
    {
        // Distance is 0 unless both positions are set.
        var distance = StartPosition.HasValue && EndPosition.HasValue
            ? Vector3D.Distance(StartPosition.Value, EndPosition.Value)
            : 0;
        // Seven metres at 1.4 m/s gives 5 s; with a 3 s maximum the duration is 3 s.
        var travelTime = TimeSpan.FromSeconds(distance / TargetSpeed);
        Duration = distance > 0 && travelTime < maximum ? travelTime : maximum;
        return this;
    }

    /// <summary>
    /// Builds the tween
    /// </summary>
    public MoveAndRotateTween Build(CancellationToken cancellationToken)
    {
        // Duration is zero unless LinearEasing or AutoTime set it.
        return new MoveAndRotateTween(
            StartPosition, StartYaw, StartPitch, StartRoll, StartZoom,
            EndPosition, EndYaw, EndPitch, EndRoll, EndZoom,
            Duration, cancellationToken);
    }
}
