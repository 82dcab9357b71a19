// Stand-in for Majorsoft.Blazor.Components.Debounce: runs an action once calls to it have stopped for a while.
namespace Majorsoft.Blazor.Components.Debounce;

public class DebounceService
{
    private readonly object sync = new();
    private CancellationTokenSource? pending;

    /// <summary>
    /// Runs <paramref name="action"/> when no further call has come for <paramref name="delay"/>; each call restarts the wait
    /// and replaces the action. With <paramref name="leading"/> the action runs at the first call of a burst instead,
    /// and the calls that follow within the wait are dropped.
    /// </summary>
    public void Debounce(Func<Task> action, TimeSpan delay, bool leading)
    {
        var next = new CancellationTokenSource();
        CancellationTokenSource? previous;
        lock (sync)
        {
            previous = pending;
            pending = next;
        }

        previous?.Cancel();
        if (leading && previous is null)
        {
            _ = action();
        }

        _ = Wait(next, leading ? null : action, delay);
    }

    private async Task Wait(CancellationTokenSource waiting, Func<Task>? action, TimeSpan delay)
    {
        try
        {
            await Task.Delay(delay, waiting.Token);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        lock (sync)
        {
            if (pending != waiting)
            {
                return;
            }

            pending = null;
        }

        if (action is not null)
        {
            await action();
        }
    }
}
