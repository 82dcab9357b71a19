using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Tweens;

/// <summary>
/// A class that can tween between the current and a target camera attitude
/// </summary>
public partial class MoveAndRotateTween : IUpdateable
{
    private bool isStarted;

    private bool isComplete;

    /// <summary>
    /// Starts the tween
    /// </summary>
    public event EventHandler<EventArgs>? Started;

    /// <summary>
    /// Notifies when the tween is completed
    /// </summary>
    public event EventHandler<EventArgs>? Completed;




    /// <summary>
    /// Each axis is tweened only when both its start and end values are given. A null on either
    /// side leaves that axis of the view untouched.
    /// </summary>
    public MoveAndRotateTween(
        Vector3D? startPosition,
        double? startYaw,
        double? startPitch,
        double? startRoll,
        double? startZoom,
        Vector3D? endPosition,
        double? endYaw,
        double? endPitch,
        double? endRoll,
        double? endZoom,

        TimeSpan duration, 
        CancellationToken cancellationToken)
    {
        StartYaw = startYaw;
        StartPitch = startPitch;
        StartRoll = startRoll;
        StartZoom = startZoom;
        EndPitch = endPitch;
        EndRoll = endRoll;
        EndYaw = endYaw;
        EndZoom = endZoom;
        StartPosition = startPosition;
        EndPosition = endPosition;
        Duration = duration;
        CancellationToken = cancellationToken;
    }

    /// <summary>
    /// Gets the yaw at which the tween starts
    /// </summary>
    public double? StartYaw { get; }

    /// <summary>
    /// Gets the pitch at which the tween starts
    /// </summary>
    public double? StartPitch { get; }

    /// <summary>
    /// Gets the roll at which the tween starts
    /// </summary>
    public double? StartRoll { get; }

    /// <summary>
    /// Gets the zoom at which the tween starts
    /// </summary>
    public double? StartZoom { get; }


    /// <summary>
    /// Gets the yaw that the tween ends over
    /// </summary>
    public double? EndYaw { get; }
    /// <summary>
    /// Gets the pitch that the tween ends over
    /// </summary>
    public double? EndPitch { get; }
    /// <summary>
    /// Gets the roll that the tween ends over
    /// </summary>
    public double? EndRoll { get; }

    /// <summary>
    /// Gets the zoom that the tween ends at
    /// </summary>
    public double? EndZoom { get; }

    /// <summary>
    /// Checks whether the position has a value to tween over
    /// </summary>
    private bool ShouldTweenPosition => StartPosition != null && EndPosition != null;

    /// <summary>
    /// Checks whether the yaw has a value to tween over
    /// </summary>
    private bool ShouldTweenYaw => StartYaw != null && EndYaw != null;

    /// <summary>
    /// Checks whether the pitch has a value to tween over
    /// </summary>
    private bool ShouldTweenPitch => StartPitch != null && EndPitch != null;

    /// <summary>
    /// Checks whether the roll has a value to tween over
    /// </summary>
    private bool ShouldTweenRoll => StartRoll != null && EndRoll != null;

    /// <summary>
    /// Checks whether the zoom values have a value to tween over
    /// </summary>
    private bool ShouldTweenZoom => StartZoom != null && EndZoom != null;

    /// <summary>
    /// The duration of the tween
    /// </summary>
    public TimeSpan Duration { get; }

    /// <summary>
    /// The cancellationToken used to cancel the tween.
    /// </summary>
    public CancellationToken CancellationToken { get; }

    /// <summary>
    /// Gets the time at which the tween started
    /// </summary>
    public TimeSpan StartTime { get; private set; }

    /// <inheritdoc />
    public Task Update(IView view, SimulationTime time)
    {

        // Looking at behaviour
        // Checks whether we are supposed to tween and returns immediately
        if (view.LookAtCancellationToken.IsCancellationRequested)
        {

            Console.WriteLine("[[[Look At Core Called");
            // Sets the target directly
            if (ShouldTweenPosition)
            {
                // A cancelled look-at jumps only the position to its target. Yaw, pitch, roll and
                // zoom keep their current values. This check comes before the isComplete check, so
                // it runs on every Update while the look-at token stays cancelled.
                view.Position = EndPosition!.Value;
                // The overlay camera is kept at twice the main position; for example, position (1,
                // 2, 3) gives overlay (2, 4, 6).
                view.OverlayCameraPosition = EndPosition.Value * 2;
            }

            OnComplete();
            return Task.CompletedTask;
        }

        // Cancelling this tween's own token completes it without writing end values, so the view
        // stays at the last interpolated attitude.
        if (CancellationToken.IsCancellationRequested)
        {
            Console.WriteLine($"[[[Cts in tween | IsComplete - {isComplete}");
            OnComplete();
            return Task.CompletedTask;
        }

        if (isComplete)
            return Task.CompletedTask;

        // The clock starts on the first Update, using the time passed to Start, rather than when
        // the tween is constructed.
        if (!isStarted)
            Start(time);

        var elapsedTime = time.Time - StartTime;

        // Once the duration is reached, the exact end values are written rather than interpolated
        // ones. A zero duration also lands here on the first Update, so the division below never
        // runs with a zero divisor.
        if (elapsedTime >= Duration)
        {

            // EndInitialize is in finally so that a throwing setter cannot leave BeginInitialize
            // unpaired.
            view.BeginInitialize();
            try
            {
                if (ShouldTweenPosition)
                {
                    view.Position = EndPosition!.Value;
                    view.OverlayCameraPosition = EndPosition.Value * 2;
                }

                if (ShouldTweenYaw)
                    view.Yaw = EndYaw!.Value;
                if (ShouldTweenPitch)
                    view.Pitch = EndPitch!.Value;
                if (ShouldTweenRoll)
                    view.Roll = EndRoll!.Value;
                if (ShouldTweenZoom)
                    view.SetZoom(EndZoom!.Value, CancellationToken.None);
            }

            finally
            {
                view.EndInitialize();
            }

            OnComplete();
            return Task.CompletedTask;
        }

        // Here elapsed is below the duration, so progress is the completed fraction; for example,
        // 250 ms of a 1 s tween gives 0.25.
        var progress = elapsedTime.TotalMilliseconds / Duration.TotalMilliseconds;



        // Position and zoom are interpolated linearly as start + progress * (end - start). The
        // angles go through ShortestRoute instead.
        var tweendedPosition = ShouldTweenPosition ? StartPosition!.Value + Vector3D.Multiply(progress, EndPosition!.Value - StartPosition!.Value) : (Vector3D?)null;
        var tweendedYaw = ShouldTweenYaw ? ShortestRoute(StartYaw!.Value, EndYaw!.Value, progress) : (double?)null;
        var tweendedPitch = ShouldTweenPitch ? ShortestRoute(StartPitch!.Value, EndPitch!.Value, progress) : (double?)null;
        var tweendedRoll = ShouldTweenRoll ? ShortestRoute(StartRoll!.Value, EndRoll!.Value, progress) : (double?)null;
        var tweendedZoom = ShouldTweenZoom ? StartZoom!.Value + (EndZoom!.Value - StartZoom!.Value) * progress : (double?)null;

        view.BeginInitialize();
        try
        {
            if (ShouldTweenPosition)
            {
    
                view.Position = tweendedPosition!.Value;
                view.OverlayCameraPosition = tweendedPosition!.Value * 2;

            }

            if (ShouldTweenYaw)
                view.Yaw = tweendedYaw!.Value;
            if (ShouldTweenPitch)
                view.Pitch = tweendedPitch!.Value;
            if (ShouldTweenRoll)
                view.Roll = tweendedRoll!.Value;
            if (ShouldTweenZoom)
                view.SetZoom(tweendedZoom!.Value, CancellationToken.None);
        }
        finally
        {
            view.EndInitialize();
        }

        return Task.CompletedTask;
    }
}
