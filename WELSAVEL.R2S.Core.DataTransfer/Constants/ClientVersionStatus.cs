/*
 * Graded states for a client version against the server's expectation, from Latest through
 * UpdateRequired, plus Unknown.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum ClientVersionStatus
    {
        Latest,
        UpdateAvailable,
        UpdateRecommended,
        UpdateRequired,
        Unknown
    }
}
