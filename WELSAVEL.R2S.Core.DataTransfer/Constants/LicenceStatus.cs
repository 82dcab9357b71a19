/*
 * Licence states; None is the zero default and is distinct from Valid, Expired and Invalid.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum LicenceStatus
    {
        None,
        Valid,
        Expired,
        Invalid
    }
}
