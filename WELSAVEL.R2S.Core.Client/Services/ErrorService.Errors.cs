namespace WELSAVEL.R2S.Core.Client.Services;

#nullable enable

public partial class ErrorService
{
    /// <summary>
    /// The errors the server reported.
    /// </summary>
    public List<string> AspNetErrors { get; } = new();

    /// <summary>
    /// The errors raised in the client.
    /// </summary>
    public List<string> ClientErrors { get; } = new();

    /// <summary>
    /// The errors in reaching the server.
    /// </summary>
    public List<string> HttpErrors { get; } = new();
}
