/*
 * Collects timings for one frame: callers set each phase's millisecond value, while the total is
 * read from a stopwatch that starts when the instance is constructed.
 */
using System.Diagnostics;

namespace WELSAVEL.R2S.R2SViewer.Core.Rendering;

/// <summary>
/// Contains statistics about the currently rendered frame
/// </summary>
public class FrameStatistics
{
    private Stopwatch sw = Stopwatch.StartNew();

    public long BeforeRenderMilliseconds { get; set; }
    public long UpdateMilliseconds { get; set; }
    public long ClearMilliseconds { get; set; }
    public long PerspectiveRenderMilliseconds { get; set; }
    public long ClearDepthMilliseconds { get; set; }
    public long OrthograhicRenderMilliseconds { get; set; }
    public long HudRenderMilliseconds { get; set; }
    public long AfterRenderMilliseconds { get; set; }

    /// <summary>
    /// Truncates elapsed time toward zero, so 16.9 ms reads as 16.
    /// </summary>
    public long TotalFrameTimeMilliseconds { get => (long)sw.Elapsed.TotalMilliseconds; }
}
