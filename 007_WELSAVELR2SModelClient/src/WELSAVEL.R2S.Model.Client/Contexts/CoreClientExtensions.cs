using System.Net;
using System.Net.Http;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Model.Client;

// Members of the Core.Client types that only the model client calls.
public static class CoreClientExtensions
{
    extension(SecurityContext securityContext)
    {
        public bool IsResearchAssistant => securityContext.HasPermission(Permission.ManageAssets);

        public bool HasUseBuildTools => securityContext.HasPermission(Permission.UseBuildTools);

        public bool HasEditMeasurements => securityContext.IsAuthenticated;

        public bool HasUnlockMeasurement => securityContext.HasPermission(Permission.ManageAnnotations);
    }

    extension(ErrorService errorService)
    {
        public static bool IsNetworkException(Exception ex) =>
            ex is WebException or HttpRequestException || ex?.InnerException is WebException or HttpRequestException;

        public Task ShowException(Exception ex)
            => errorService.WithErrorHandlingAsync(() => Task.FromException(ex));
    }
}
