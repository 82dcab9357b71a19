using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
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
    }
}
