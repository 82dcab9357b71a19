namespace WELSAVEL.R2S.Core.Client.Contexts;

/// <summary>
/// Raised when the server refuses a call because this client is older than the minimum version it accepts.
/// </summary>
public class ClientOutOfDateException : Exception
{
    /// <summary>
    /// Carries only a message; there is no inner exception.
    /// </summary>
    public ClientOutOfDateException(string message)
        : base(message)
    {
    }
}
