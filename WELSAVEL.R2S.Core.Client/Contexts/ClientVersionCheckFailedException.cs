namespace WELSAVEL.R2S.Core.Client.Contexts;

/// <summary>
/// Raised when the version of this client could not be checked against the server.
/// </summary>
public class ClientVersionCheckFailedException : Exception
{
    /// <summary>
    /// The inner exception is optional and holds the failure that stopped the check.
    /// </summary>
    public ClientVersionCheckFailedException(string message, Exception innerException = null)
        : base(message, innerException)
    {
    }
}
