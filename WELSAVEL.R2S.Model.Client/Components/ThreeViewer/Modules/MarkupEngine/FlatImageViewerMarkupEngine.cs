using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer;
using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine
{
    /// <summary>
    /// FlatImageViewer multimedia markup engine.
    /// </summary>
    internal class FlatImageViewerMarkupEngine(ThreeViewer viewer, IAsyncLocalStorageManager localStorageManager) : ViewerMarkupEngine(viewer, localStorageManager)
    {
        /// <summary>
        /// Plan markups use this fixed distance.
        /// </summary>
        private static readonly float drawDistance = 200;

        private double coh;

        /// <inheritdoc/>
        public override ThreeCS.Scene TargetScene => Viewer.Scene.Overlay2DScene;

        /// <inheritdoc/>
        public override double DrawDistance
        {
            get
            {
                return drawDistance;
            }

            // The distance is fixed, so setting it is refused.
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc/>
        public override Vector3D GetCoordsFromPanAndTilt(Vector2D panAndTilt, float? zIndex)
        {
            // On a plan, pan and tilt are the plan coordinates; a higher z-index is drawn over the others.
            return new Vector3D(panAndTilt.X, panAndTilt.Y, (zIndex ?? 0) * 0.001);
        }

        /// <inheritdoc/>
        internal override Vector3D[] RotateShapeToFlatOnZValue(Vector3D[] points)
        {
            // A plan's markups already lie flat on a Z value.
            return points;
        }

        /// <inheritdoc/>
        internal override System.Threading.Tasks.Task TransformTextMesh(ThreeCS.Mesh labelMesh)
        {
            // The plan is seen straight on, so text needs no turning.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override double FontScale
        {
            get
            {
                //Depth 0-100; 0 close-big font        100 far -small font
                return coh * (Viewer.WindowInfo.Height * 0.0007);//little bit bigger as normal due visibility when zoomed
            }
        }

        /// <inheritdoc/>
        public override double MarkerSize
        {
            get
            {
                // LabelScaleProtection turns a scale that is zero or not a number into 1, so the
                // marker is then 1.5.
                return 1.5 * LabelScaleProtection(coh * Viewer.WindowInfo.Width * 0.03);
            }
        }
    }
}
