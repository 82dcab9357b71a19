using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    /// <summary>
    /// Frame timings, updated on every FrameCompleted of the renderer given to the constructor.
    /// </summary>
    public class PerformanceStatistics
    {
        public TimeSpan LastFrameTime { get; private set; }

        public TimeSpan MinFrameTime { get; private set; }

        public TimeSpan MaxFrameTime { get; private set; }

        public double Fps { get; private set; }

        public double MinFps { get; private set; }

        public double MaxFps { get; private set; }

        /// <summary>
        /// Time of program startup
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// Time of previous frame
        /// </summary>
        private DateTime previousTime;

        /// <summary>
        /// Total frames
        /// </summary>
        private int frames;

        /// <summary>
        /// Total frame time
        /// </summary>
        private TimeSpan totalTime;

        /// <summary>
        /// Min value of last frame time
        /// </summary>
        private TimeSpan critMinFrameTime;

        /// <summary>
        /// Max value of last frame time
        /// </summary>
        private TimeSpan critMaxFrameTime;

        /// <summary>
        /// Total fps
        /// </summary>
        private double totalFps;

        /// <summary>
        /// Min value of fps
        /// </summary>
        private double critMinFps;

        /// <summary>
        /// Max value of fps
        /// </summary>
        private double critMaxFps;

        public PerformanceStatistics(Renderer renderer)
        {
            startTime = DateTime.UtcNow;
            previousTime = startTime;
            // The minimums start at the largest value so the first frame sets them. The maximums
            // start at zero.
            critMinFrameTime = TimeSpan.MaxValue;
            critMinFps = double.MaxValue;
            // The handler is not detached here, so the renderer keeps this object reachable.
            renderer.FrameCompleted += Renderer_FrameCompleted;
        }

        /// <summary>
        /// Counts a drawn frame: the time since the previous one, and the frames per second it makes.
        /// </summary>
        private void Renderer_FrameCompleted(object sender, EventArgs e)
        {
            var now = DateTime.UtcNow;
            // The first frame is measured from construction.
            LastFrameTime = now - previousTime;
            previousTime = now;
            frames++;
            totalTime = now - startTime;

            critMinFrameTime = LastFrameTime < critMinFrameTime ? LastFrameTime : critMinFrameTime;
            critMaxFrameTime = LastFrameTime > critMaxFrameTime ? LastFrameTime : critMaxFrameTime;
            MinFrameTime = critMinFrameTime;
            MaxFrameTime = critMaxFrameTime;

            // A zero frame time gives 0 fps instead of a division by zero. Example: 20 ms gives 50
            // fps.
            Fps = LastFrameTime.TotalSeconds > 0 ? 1 / LastFrameTime.TotalSeconds : 0;
            totalFps += Fps;
            // A frame at 0 fps pulls MinFps down to 0.
            critMinFps = Math.Min(critMinFps, Fps);
            critMaxFps = Math.Max(critMaxFps, Fps);
            MinFps = critMinFps;
            MaxFps = critMaxFps;
        }
    }
}
