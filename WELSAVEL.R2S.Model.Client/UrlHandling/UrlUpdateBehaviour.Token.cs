namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class UrlUpdateBehaviour
{
    /// <summary>
    /// Cancels the navigation started with <see cref="CreateToken"/>.
    /// </summary>
    public void CancelToken()
    {
        // The source may already be disposed; that exception is ignored, so cancelling twice is
        // harmless.
        try
        {
            navigationCancellationTokenSource?.Cancel();
        }
        catch (ObjectDisposedException)
        {
        }
    }
}
