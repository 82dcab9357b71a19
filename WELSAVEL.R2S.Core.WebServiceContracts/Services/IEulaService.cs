namespace WELSAVEL.R2S.Core.WebServiceContracts.Services;

public interface IEulaService
{
    /// <summary>
    /// Gets the end user licence agreement as HTML.
    /// </summary>
    Task<string> LoadEula();

    /// <summary>
    /// Records that the logged in user accepted the current end user licence agreement.
    /// </summary>
    Task AcceptEula();
}
