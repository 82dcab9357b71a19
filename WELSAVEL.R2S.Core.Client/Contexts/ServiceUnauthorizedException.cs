namespace WELSAVEL.R2S.Core.Client.Contexts;

/// <summary>
/// Raised when the server refuses a service call because the session is not (or no longer) authenticated.
/// </summary>
public class ServiceUnauthorizedException : Exception
{
    /// <summary>
    /// Thrown for HTTP 401 replies; sign-out treats it as already signed out.
    /// </summary>
    public ServiceUnauthorizedException(string message, Exception innerException = null)
        : base(message, innerException)
    {
    }
}
