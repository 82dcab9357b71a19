using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class LayerManager
    {
        /// <summary>
        /// The camera the user moves: the primary perspective camera.
        /// </summary>
        public IR2SCamera CameraOrigin => Scene.PrimaryPerspectiveCamera;

        /// <summary>
        /// The older name of <see cref="SwitchAssetVisibility"/>: shows the other image of a two-camera asset.
        /// </summary>
        public Task ToggleUpperLowerView() => SwitchAssetVisibility();

        /// <summary>
        /// Shows the spherical image (of the current sub asset) with its hotspots and markups instead of the point cloud.
        /// </summary>
        public async Task EnableSpherical()
        {
            var camera = Scene.PrimaryPerspectiveCamera;
            await Disable(camera, Layer.PointCloud);
            // The image layer follows CurrentSubAssetIndex: 0 shows SubAssetIndex0 and any other
            // index shows SubAssetIndex1. The point cloud is hidden first.
            await Enable(camera, View.CurrentSubAssetIndex == 0 ? Layer.SubAssetIndex0 : Layer.SubAssetIndex1, Layer.AssetHotspot, Layer.TagHotspot, Layer.Markup);
            Viewer.RequestRedraw();
        }

        /// <summary>
        /// Shows the point cloud and the 3D components instead of the spherical image.
        /// </summary>
        public async Task EnablePointCloud()
        {
            var camera = Scene.PrimaryPerspectiveCamera;
            // Both sub asset layers are hidden, whatever the current index.
            await Disable(camera, Layer.SubAssetIndex0, Layer.SubAssetIndex1);
            await Enable(camera, Layer.PointCloud, Layer.Component, Layer.AssetHotspot, Layer.TagHotspot);
            Viewer.RequestRedraw();
        }

        /// <summary>
        /// Whether the camera shows an image (either sub asset).
        /// </summary>
        private bool IsImageTilesEnabled(IR2SCamera camera) =>
            IsVisible(Layer.SubAssetIndex0, camera) || IsVisible(Layer.SubAssetIndex1, camera);
    }
}
