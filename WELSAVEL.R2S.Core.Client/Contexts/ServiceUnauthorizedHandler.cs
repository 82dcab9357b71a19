using System.Net;

namespace WELSAVEL.R2S.Core.Client.Contexts;

/// <summary>
/// Turns the server's refusal of an unauthenticated call (HTTP 401) into a <see cref="ServiceUnauthorizedException"/>.
/// </summary>
public class ServiceUnauthorizedHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var response = await base.SendAsync(request, cancellationToken);

        // Only 401 is turned into an exception; 403 and other failures reach the caller unchanged.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // The caller never receives this response once the exception is thrown, so it is
            // disposed here.
            response.Dispose();
            throw new ServiceUnauthorizedException($"The server refused the call to {request.RequestUri?.AbsolutePath}: you are not logged in.");
        }

        return response;
    }
}
