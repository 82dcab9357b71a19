using System;
using Microsoft.Extensions.DependencyInjection;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// Resolves services for viewer objects that are not made by dependency injection.
/// </summary>
public static class Locator
{
    /// <summary>
    /// The application's services; set once at start-up.
    /// </summary>
    public static IServiceProvider? Services { get; set; }

    /// <summary>
    /// Throws when Services is unset, so call only after start-up has set it; GetRequiredService
    /// also throws when T is not registered.
    /// </summary>
    public static T Resolve<T>() where T : notnull
    {
        if (Services is null)
        {
            throw new InvalidOperationException("The service locator has not been given the application's services.");
        }

        return Services.GetRequiredService<T>();
    }
}
