using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine
{
    /// <summary>
    /// Spherical multimedia markup engine.
    /// </summary>
    internal class SphericalViewerMarkupEngine(IAsyncLocalStorageManager localStorageManager) : ViewerMarkupEngine(localStorageManager)
    {
        private double coi;

        /// <inheritdoc/>
        public override ThreeCS.Scene TargetScene => Viewer.Scene.Perspective3DCameraScene;


        /// <inheritdoc/>
        public override double DrawDistance
        {
            get
            {
                // Calculate the spherical distance from target to origin
                return (Viewer.SceneSize.Width * -150) //default distance to sphere radius
                    - Viewer.SceneSize.Width * Viewer.SceneSize.Height * Viewer.Controls.Zoom * 1.7 //minus zoom
                    - Viewer.Controls.Position.Length();
            }

            set
            {
                //Do nothing
            }
        }

        /// <inheritdoc/>
        public override double FontScale
        {
            get
            {
                //Depth 0-100; 0 close-big font        100 far -small font
                return coi * (Viewer.InitialSceneSize.Height * 0.0007);//little bit bigger as normal due visibility when zoomed
            }
        }

        /// <inheritdoc/>
        public override double MarkerSize
        {
            get
            {
                return LabelScaleProtection(coi * Viewer.InitialSceneSize.Width * 0.03527777777);
            }
        }

        private protected override async Task DrawLabelNameAsync(
            ThreeCS.Mesh labelMesh,
            Vector3D? position = null,
            Vector3D? centerPosition = null,
            LabelDTO? labelDTO = null)
        {

            var cameraPosition = await ((IR2SCamera)Viewer.Scene.Perspective3DCamera).GetPosition();

            await labelMesh.LookAt(cameraPosition);
        }
    }
}
