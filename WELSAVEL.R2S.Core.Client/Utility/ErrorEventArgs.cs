/*
 * Title and message describing an error to report; either may be null.
 */
namespace WELSAVEL.R2S.Core.Client.Utility;

public class ErrorEventArgs
{
    public string? Title { get; set; }

    public string? Message { get; set; }
}
