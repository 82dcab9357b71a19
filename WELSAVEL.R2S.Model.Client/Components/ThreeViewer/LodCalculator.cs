using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public class LodCalculator : ILodCalculator
    {
        /// <summary>
        /// The viewer used for calculations
        /// </summary>
        public ThreeViewer Viewer { get; }

        /// <summary>
        /// The viewer to used for calculation
        /// </summary>
        private readonly ThreeViewer viewer;

        public LodCalculator(ThreeViewer viewer)
        {
            this.viewer = viewer;
            Viewer = viewer;
        }

        /// <summary>
        /// Sets the level of detail the zoom needs (one more level each time the zoom doubles) and loads the levels
        /// not seen yet up to it.
        /// </summary>
        public void SetLevelOfDetail(IView view, System.Threading.CancellationToken ct)
        {
            var activeViewer = viewer.ActiveViewer;
            // With no viewer or no levels nothing changes; this also keeps the clamp below from
            // getting an upper bound of -1.
            if (activeViewer is null || activeViewer.NumberOfLevels == 0)
            {
                return;
            }

            // Example: zoom 3 gives log2(6) ≈ 2.58, which rounds up to 3. A zoom below 1 counts as
            // 1, giving level 1. The result is capped at NumberOfLevels - 1.
            var level = System.Math.Clamp((int)System.Math.Ceiling(System.Math.Log2(System.Math.Max(view.Zoom, 1) * 2)), 0, activeViewer.NumberOfLevels - 1);
            view.CurrentLevelOfDetail = level;

            // Levels load once each and in order. MaximumLevelOfDetailSeen only rises, so zooming
            // out loads nothing.
            for (var nextLevel = view.MaximumLevelOfDetailSeen + 1; nextLevel <= level; nextLevel++)
            {
                activeViewer.LoadLevel(nextLevel, ct);
                view.MaximumLevelOfDetailSeen = nextLevel;
            }
        }
    }
}
