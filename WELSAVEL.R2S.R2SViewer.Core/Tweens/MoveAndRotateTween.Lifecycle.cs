using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.R2SViewer.Core.Tweens;

public partial class MoveAndRotateTween
{
    /// <summary>
    /// Gets the position at which the tween starts
    /// </summary>
    public Vector3D? StartPosition { get; }

    /// <summary>
    /// Gets the position at which the tween ends
    /// </summary>
    public Vector3D? EndPosition { get; }

    /// <summary>
    /// Checks whether the tween has completed (or was cancelled)
    /// </summary>
    public bool IsExhausted => isComplete;

    private void Start(SimulationTime time)
    {
        // The start time is set before Started is raised, so handlers see it.
        StartTime = time.Time;
        isStarted = true;
        Started?.Invoke(this, EventArgs.Empty);
    }

    private void OnComplete()
    {
        // Ensures Completed is raised only once.
        if (isComplete)
            return;

        isComplete = true;
        Completed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Interpolates between two angles the short way round the circle.
    /// </summary>
    private static double ShortestRoute(double start, double end, double progress)
    {
        // Going from 350° to 10° gives +20°, not −340°.
        var difference = Radians.RestrictToPi(end - start);
        return start + difference * progress;
    }
}
