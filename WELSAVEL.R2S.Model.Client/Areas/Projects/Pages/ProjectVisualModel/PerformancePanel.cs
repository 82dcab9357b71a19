/*
 * Declares a panel component with a snapshot type for frame-rate figures: the current, lowest and
 * highest fps, and the last frame's time. From copies these from a viewer's statistics, and gives
 * all zeros when there are none.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public class PerformancePanel : ComponentBase
{
    public class PerformanceResults
    {
        public double Fps { get; init; }

        public double MinFps { get; init; }

        public double MaxFps { get; init; }

        public TimeSpan LastFrameTime { get; init; }

        /// <summary>
        /// The frame rates a viewer has measured so far.
        /// </summary>
        public static PerformanceResults From(WELSAVEL.R2S.Model.Client.Components.ThreeViewer.PerformanceStatistics statistics) =>
            statistics is null
                ? new PerformanceResults()
                : new PerformanceResults { Fps = statistics.Fps, MinFps = statistics.MinFps, MaxFps = statistics.MaxFps, LastFrameTime = statistics.LastFrameTime };
    }
}
