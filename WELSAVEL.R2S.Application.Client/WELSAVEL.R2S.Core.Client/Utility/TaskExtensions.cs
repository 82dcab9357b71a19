namespace WELSAVEL.R2S.Core.Client.Utility;

public static class TaskExtensions
{
    /// <summary>
    /// Awaits the task and, when it fails, throws all its exceptions together rather than only the first.
    /// </summary>
    public static async Task WithAggregatedExceptions(this Task task)
    {
        try
        {
            await task;
        }
        catch when (task.Exception is { InnerExceptions.Count: > 1 } aggregateException)
        {
            // Only a task with more than one exception is rethrown as the aggregate. A single
            // exception keeps its usual rethrow.
            throw aggregateException;
        }
    }
}
