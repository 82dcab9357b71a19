/*
 * Turns render layers on and off per camera in the scene, translating dataset visibility settings
 * and viewer modes (measuring, switching sub-asset) into calls to the Enable, Disable and Update
 * helpers. UpdateFromDatasetState is the dataset-driven entry point: it does nothing while
 * sub-asset index is 1 or a measurement is running, and otherwise walks each visibility entry
 * through UpdateLayer. UpdateLayer dispatches to per-kind helpers, which target the 2D overlay
 * camera for flat assets and the 3D perspective camera otherwise. Batch operations suppress
 * per-layer redraws and request one redraw at the end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Layering;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class LayerManager : LayerManagerBase
    {
        public virtual ThreeViewer Viewer { get; set; }
        public virtual View View { get; set; }
        /// <summary>
        /// Has no setter, so it can only be assigned in the constructor.
        /// </summary>
        public virtual R2SScene Scene { get; }

        public LayerManager(ThreeViewer viewer)
        {
            Viewer = viewer;
            View = viewer.View;
            Scene = viewer.Scene;
        }

        /// <summary>
        /// Because this is async void, the caller gets control back at the first await and cannot
        /// wait for the layer update or catch its exceptions.
        /// </summary>
        public async void UpdateVisibility()
        {
            await UpdateFromDatasetState();
        }

        /// <summary>
        /// Puts every perspective camera into measuring mode: the crosshair camera gets point cloud
        /// and crosshair layers, and every other camera swaps both markup unit layers and plain
        /// markup for point cloud, measurement labels, centimetre hotspots and the measuring layer.
        /// </summary>
        public async Task ExceptMeasureLayer()
        {
            foreach (var camera in Scene.PerspectiveCameras)
            {
                if (camera == Scene.PointCloudCrossHairCamera)
                {
                    await Enable(camera, Layer.PointsCloud, Layer.PointsCloudCrossHairEn);
                }
                else
                {
                    await Disable(camera, Layer.MarkupInFeet, Layer.MarkupInCentimeters, Layer.Markup);
                    await Enable(camera, Layer.PointsCloud, Layer.MeasurementTextLabel, Layer.HotspotInCm, Layer.PointsCloudMeasuring);
                }
            }

            Viewer.RequestRedraw();
        }
        /// <summary>
        /// Undoes measuring mode per perspective camera, with four cases: crosshair camera keeps
        /// point cloud and crosshair, image-tile cameras are left as they are, the secondary camera
        /// shows only centimetre markup, and the rest get the unit markup for the current
        /// sub-asset.
        /// </summary>
        public async Task ResetAllLayers()
        {
            foreach (var camera in Scene.PerspectiveCameras)
            {
                if (camera == Scene.PointCloudCrossHairCamera)
                {
                    await Enable(camera, Layer.PointsCloud, Layer.PointsCloudCrossHairEn);
                    continue;
                }

                if (IsImageTilesEnabled(camera))
                {
                    continue;
                }

                // Runs before the secondary-camera branch so that camera also loses its point
                // cloud layers; for the remaining cameras the following Enable turns
                // PointsCloudMeasuring back on, leaving only PointsCloud off.
                await Disable(camera, Layer.PointsCloud, Layer.PointsCloudMeasuring);

                if (camera == Scene.SecondaryPerspectiveCamera)
                {
                    await Enable(camera, Layer.MarkupInCentimeters);

                    continue;
                }

                // Index 0 selects MarkupInFeet; any other index selects MarkupInCentimeters.
                await Enable(camera, View.CurrentSubAssetIndex == 0 ? Layer.MarkupInFeet : Layer.MarkupInCentimeters, Layer.HotspotInCm, Layer.PointsCloudMeasuring, Layer.MeasurementTextLabel, Layer.Markup);
            }

            Viewer.RequestRedraw();
        }

        /// <summary>
        /// Toggles CurrentSubAssetIndex: 0 becomes 1, and any other value becomes 0. For example,
        /// going from 0 to 1 disables MarkupInFeet, hides hotspots, tags, markup and measurements
        /// on the primary camera, then enables MarkupInCentimeters.
        /// </summary>
        public async Task SwitchAssetVisibility()
        {

            // The unit markup layers are only swapped when the primary camera has image tiles
            // enabled.
            var hasMarkup = IsImageTilesEnabled(Scene.PrimaryPerspectiveCamera);

            if (hasMarkup)
            {
                // Removes the markup layer belonging to the index before the switch; the matching
                // Enable below adds the one for the new index.
                await Disable(Scene.PrimaryPerspectiveCamera, View.CurrentSubAssetIndex == 0 ? Layer.MarkupInFeet : Layer.MarkupInCentimeters);
            }

            switch (View.CurrentSubAssetIndex)
            {
                case 0:
                    await Disable(Scene.PrimaryPerspectiveCamera, Layer.Hotspot, Layer.Tag, Layer.Markup, Layer.MeasurementInCm, Layer.MeasurementTextLabel, Layer.HotspotInCm);
                    View.CurrentSubAssetIndex = 1;
                    break;
                default:
                    // Must be set to 0 before the call below, because UpdateFromDatasetState
                    // returns early while the index is 1. Redraw is suppressed since one is
                    // requested at the end.
                    View.CurrentSubAssetIndex = 0;
                    await UpdateFromDatasetState(false);
                    break;
            }
            if (hasMarkup)
            {
                await Enable(Scene.PrimaryPerspectiveCamera, View.CurrentSubAssetIndex == 0 ? Layer.MarkupInFeet : Layer.MarkupInCentimeters);
            }

            Viewer.RequestRedraw();
        }

        public async override Task UpdateFromDatasetState(bool shouldRequestRedraw = true)
        {
            // The null-conditional chain treats a missing viewer or measurement engine as not
            // measuring.
            if(View.CurrentSubAssetIndex == 1
                || (Viewer?.ViewerMeasurementEngine?.IsMeasuring ?? false))
            {
                return;
            }

            await UpdateLayers(Viewer.DatasetState.LayerVisibility, shouldRequestRedraw);
        }

        /// <summary>
        /// Entries are applied in list order, each without its own redraw. An empty list still
        /// triggers the single redraw when requested.
        /// </summary>
        public async Task UpdateLayers(IList<DatasetVisibilityModel<Layer>> layerVisibility, bool shouldRequestRedraw = true)
        {
            foreach (var updateLayerState in layerVisibility)
            {
                await UpdateLayer(updateLayerState.Identifier, updateLayerState.IsVisible, false);
            }

            if(shouldRequestRedraw)
            {
                Viewer.RequestRedraw();
            }
        }

        /// <summary>
        /// Layers without a case here are ignored, though a redraw is still requested if asked.
        /// Both hotspot layers route to the same helper, as do both tag layers, so either entry
        /// re-applies the whole group.
        /// </summary>
        public async Task UpdateLayer(Layer layer, bool isVisible, bool shouldRequestRedraw)
        {
            switch (layer)
            {
                case Layer.PointsCloud:
                    await UpdatePointClouds(isVisible);
                    break;
                case Layer.Markup:
                    await UpdateMarkups(isVisible);
                    break;
                case Layer.Hotspot:
                case Layer.HotspotAlwaysOnTop:
                    await UpdateAssetHotspots(isVisible);
                    break;
                case Layer.Tag:
                case Layer.TagAlwaysOnTop:
                    await UpdateTagHotspots(isVisible);
                    break;
                case Layer.MeasurementInCm:
                    await UpdateMeasurement(isVisible);
                    break;
                case Layer.Component:
                    await UpdateComponents(isVisible);
                    break;
            }

            if(shouldRequestRedraw)
            {
                Viewer.RequestRedraw();
            }
        }

        public async Task UpdateMeasurement(bool isVisible)
        {
            if (Viewer.IsAssetFlat)
            {
                await Update(Scene.PrimaryOverlay2DCamera, Layer.MeasurementInCm, isVisible);
            }
            else
            {
                await Update(Scene.Perspective3DCamera, Layer.MeasurementInCm, isVisible);
            }
        }

        public async Task UpdateTagHotspots(bool isVisible)
        {
            // Clears tag layers on both cameras first, so after a change between flat and 3D no
            // tags remain on the camera that is no longer used.
            await Disable(Scene.PrimaryOverlay2DCamera, Layer.TagAlwaysOnTop, Layer.Tag, Layer.HotspotTextLabel);
            await Disable(Scene.Perspective3DCamera, Layer.Tag, Layer.HotspotTextLabel);

            if (Viewer.IsAssetFlat)
            {
                await Update(Scene.PrimaryOverlay2DCamera, Layer.Tag, isVisible);
                await Update(Scene.PrimaryOverlay2DCamera, Layer.TagAlwaysOnTop, isVisible);
                await Update(Scene.PrimaryOverlay2DCamera, Layer.HotspotTextLabel, isVisible);
            }
            else
            {
                await Update(Scene.Perspective3DCamera, Layer.Tag, isVisible);
            }
        }

        public async Task UpdateAssetHotspots(bool isVisible)
        {
            await Disable(Scene.PrimaryOverlay2DCamera, Layer.HotspotAlwaysOnTop, Layer.Hotspot, Layer.HotspotTextLabel);
            await Disable(Scene.Perspective3DCamera, Layer.Hotspot, Layer.HotspotTextLabel);

            // In flat mode the centimetre hotspot layer follows the same visibility, whereas the
            // 3D camera only gets Hotspot.
            if (Viewer.IsAssetFlat)
            {
                await Update(Scene.PrimaryOverlay2DCamera, Layer.Hotspot, isVisible);
                await Update(Scene.PrimaryOverlay2DCamera, Layer.HotspotInCm, isVisible);
                await Update(Scene.PrimaryOverlay2DCamera, Layer.HotspotAlwaysOnTop, isVisible);
                await Update(Scene.PrimaryOverlay2DCamera, Layer.HotspotTextLabel, isVisible);
            }
            else
            {
                await Update(Scene.Perspective3DCamera, Layer.Hotspot, isVisible);
            }
        }

        public async Task UpdateComponents(bool isVisible)
        {
            if (Viewer.IsAssetFlat)
            {
                await Update(Scene.PrimaryOverlay2DCamera, Layer.Component, isVisible);
            }
            else
            {
                await Update(Scene.Perspective3DCamera, Layer.Component, isVisible);
            }
        }

        /// <summary>
        /// Unlike the other helpers, markup is applied to both cameras regardless of whether the
        /// asset is flat.
        /// </summary>
        public async Task UpdateMarkups(bool isVisible)
        {
            await Update(Scene.PrimaryOverlay2DCamera, Layer.Markup, isVisible);
            await Update(Scene.Perspective3DCamera, Layer.Markup, isVisible);
        }

        public async Task UpdatePointClouds(bool isVisible)
        {
            if (Viewer.IsAssetFlat)
            {
                await Update(Scene.PrimaryOverlay2DCamera, Layer.PointsCloud, isVisible);
            }
            else
            {
                await Update(Scene.Perspective3DCamera, Layer.PointsCloud, isVisible);
            }
        }
    }
}
