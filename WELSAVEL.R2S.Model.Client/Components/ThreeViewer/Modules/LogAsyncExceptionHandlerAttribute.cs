using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

/// <summary>
/// Marks an async method whose exceptions are logged; <see cref="RethrowException"/> says whether they are thrown on.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class LogAsyncExceptionHandlerAttribute : Attribute
{
    /// <summary>
    /// Defaults to true, so a caught exception goes on after it is logged.
    /// </summary>
    public bool RethrowException { get; set; } = true;
}
