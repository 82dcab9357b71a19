/*
 * Direction of a tag connection; None, as 0, is the default.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum TagConnectionDirection
{
    None,
    Outgoing,
    Incoming
}
