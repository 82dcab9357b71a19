using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Model.DataTransfer;
using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine
{
    /// <summary>
    /// FlatImageViewer multimedia markup engine.
    /// </summary>
    internal class FlatImageViewerMarkupEngine(IAsyncLocalStorageManager localStorageManager) : ViewerMarkupEngine(localStorageManager)
    {
        private static readonly float drawDistance = 200;

        private double coh;

        /// <inheritdoc/>
        public override ThreeCS.Scene TargetScene => Viewer.Scene.OrthographicCameraScene;

        /// <inheritdoc/>
        public override double DrawDistance
        {
            get
            {
                return drawDistance;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc/>
        public override double FontScale
        {
            get
            {
                //Depth 0-100; 0 close-big font        100 far -small font
                return coh * (Viewer.InitialSceneSize.Height * 0.0007);//little bit bigger as normal due visibility when zoomed
            }
        }

        /// <inheritdoc/>
        public override double MarkerSize
        {
            get
            {
                return 1.5 * LabelScaleProtection(coh * Viewer.InitialSceneSize.Width * 0.03);
            }
        }
    }
}
