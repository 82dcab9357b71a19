namespace WELSAVEL.R2S.Core.Client.Services;

/// <summary>
/// Supplies the version of the running client.
/// </summary>
public interface IVersionSource
{
    /// <summary>
    /// Read on every access of ClientVersionStatusService.CurrentVersion.
    /// </summary>
    Version Version { get; }
}
