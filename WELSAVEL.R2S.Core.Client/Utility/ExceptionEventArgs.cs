/*
 * Carries an exception, possibly null, to pass along as event data.
 */
namespace WELSAVEL.R2S.Core.Client.Utility;

using System;

public class ExceptionEventArgs
{
    public Exception? Ex { get; set; }
}
