// Stand-in for Codify.Common.Threading (Codify's library is not served by any registry).
namespace Codify.Common.Threading;

using System.Diagnostics;

/// <summary>Starts an asynchronous job that nobody awaits; a failure is written to the trace instead of being lost.</summary>
public sealed class TaskFor
{
    public TaskFor(Func<Task> job) => this.Task = Run(job);

    public Task Task { get; }

    private static async Task Run(Func<Task> job)
    {
        try
        {
            await job();
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}

/// <summary>Marks a method whose errors the caller's error handling takes care of (an aspect in Codify; a marker here).</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ErrorHandlingAttribute : Attribute
{
}
