/*
 * Adds members to Core.Client types through C# extension blocks: permission shortcuts on
 * SecurityContext, the user's permissions on any IProjectContext, and error helpers on
 * ErrorService.
 */
using System.Net;
using System.Net.Http;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client;

// Members of the Core.Client types that only the model client calls.
public static class CoreClientExtensions
{
    extension(SecurityContext securityContext)
    {
        public bool IsResearchAssistant => securityContext.HasPermission(Permission.ManageAssets);

        public bool HasUseBuildTools => securityContext.HasPermission(Permission.UseBuildTools);

        // Unlike its neighbours, this needs no permission, only a signed-in user.
        public bool HasEditMeasurements => securityContext.IsAuthenticated;

        // Unlocking a measurement and managing annotations check the same permission.
        public bool HasUnlockMeasurement => securityContext.HasPermission(Permission.ManageAnnotations);

        public bool HasManageAnnotations => securityContext.HasPermission(Permission.ManageAnnotations);
    }

    /// <summary>
    /// The project context itself is not read, so every context gives the same resolved
    /// SecurityContext.
    /// </summary>
    extension(IProjectContext projectContext)
    {
        /// <summary>
        /// The signed-in user's permissions, which apply in every project they can open.
        /// </summary>
        public SecurityContext Permissions => Locator.Resolve<SecurityContext>();
    }

    extension(ErrorService errorService)
    {
        // Looks only one level deep. For example, a WebException wrapped twice gives false, and a
        // null exception gives false.
        public static bool IsNetworkException(Exception ex) =>
            ex is WebException or HttpRequestException || ex?.InnerException is WebException or HttpRequestException;

        // The exception is wrapped in a faulted task so that the service's usual error handling
        // shows it.
        public Task ShowException(Exception ex)
            => errorService.WithErrorHandlingAsync(() => Task.FromException(ex));

        public Task WithErrorHandlingAsync(Func<Task> getTask, Action<Exception> errorMessageCallback)
            => errorService.WithErrorHandlingAsync(getTask, errorMessageCallback);
    }
}
