namespace WELSAVEL.R2S.Model.Client.Services;

/// <summary>
/// Runs an action once calls to it have stopped for a while: each call restarts the wait and replaces the action.
/// </summary>
public class DebounceService
{
    private readonly object sync = new();
    private readonly TimeSpan defaultDelay;
    private CancellationTokenSource? pending;

    public DebounceService() : this(TimeSpan.Zero)
    {
    }

    public DebounceService(int milliseconds) : this(TimeSpan.FromMilliseconds(milliseconds))
    {
    }

    public DebounceService(TimeSpan delay)
    {
        defaultDelay = delay;
    }

    /// <summary>
    /// Waits for <paramref name="delay"/> (or the delay given at construction) and runs <paramref name="action"/>, unless
    /// another call comes first. With <paramref name="leading"/> the action runs at the first call of a burst and the calls
    /// that follow within the wait are dropped. The task completes when the action has run or has been dropped.
    /// </summary>
    public async Task Debounce(Func<Task> action, TimeSpan? delay = null, bool leading = false)
    {
        var waiting = new CancellationTokenSource();
        CancellationTokenSource? previous;
        // The swap makes the newest call the only one that may run. The call it replaces is
        // cancelled outside the lock.
        lock (sync)
        {
            previous = pending;
            pending = waiting;
        }

        previous?.Cancel();
        if (leading)
        {
            // The action runs only when no wait was pending. Later calls in the burst restart the
            // wait with no action, so a new burst starts only after a quiet period.
            if (previous is null)
            {
                await action();
            }

            action = null;
        }

        try
        {
            await Task.Delay(delay ?? defaultDelay, waiting.Token);
        }
        catch (OperationCanceledException)
        {
            // A cancelled wait ends quietly; the caller's task completes without running the
            // action.
            return;
        }

        lock (sync)
        {
            // A newer call may have taken the slot after the delay ended but before this check.
            if (pending != waiting)
            {
                return;
            }

            // Clearing the slot lets the next call start a new burst, which decides whether a
            // leading action runs.
            pending = null;
        }

        if (action is not null)
        {
            await action();
        }
    }

    public Task OnDebounceAsync(Func<Task> action, TimeSpan delay) => Debounce(action, delay);
}
