/*
 * Coordinates measurement mode for a point-selection viewer. Starting sets a crosshair cursor when
 * the view allows it and opens the point cloud scope viewport if it is usable and enabled.
 * Stopping hides the scope and restores the default cursor; only when the given owner's modal mode
 * is stopped does it refresh layers and report closure. The scope flag on the crosshair manager is
 * shared state that SetPointScopeEnabled toggles and the start path reads.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using Microsoft.AspNetCore.Components;
using ViewMode = WELSAVEL.R2S.R2SViewer.Core.ViewMode;

namespace WELSAVEL.R2S.Model.Client.Components.SelectionHelper
{
    /// <summary>
    /// Handles shared logic when select a Point in a Viewer
    /// </summary>
    public partial class SharedSelectionHelper
    {
        private readonly IPointSelectionViewer viewer;
        private readonly PointCloudCrossHairManager pointCloudCrossHairManager;
        private readonly ModalManager modalManager;

        private async Task ShowPointSelectionViewport() => await pointCloudCrossHairManager.SetupPointCloudCrossHairViewport(viewer.View, viewer.ViewportManager, viewer.WindowInfo, viewer.Scene);

        public async Task InitializeMeasurementMode()
        {
            if (viewer is null)
            {
                return;
            }

            // Because && binds tighter than ||, the third case is a spherical asset with no
            // aligned point clouds; the first two are an orthogonal view or a toggleable spherical
            // viewer.
            if (viewer.View?.ViewMode == ViewMode.Orthogonal || viewer.SphericalImageViewer?.CanToggleView == true || (viewer.AlignedPointCloudIds is null || !viewer.AlignedPointCloudIds.Any()) && viewer.IsAssetSpherical)
            {
                await viewer.SetCursor("crosshair");
            }

            if (CanPointCloudScopeBeUsed() && pointCloudCrossHairManager.IsPointCloudScopeEnabled)
            {
                await ShowScopeViewport();
            }
        }

        public async Task StopMeasurementMode(ModalOwner modalOwner, EventCallback<Vector3D?> onClosed)
        {
            HideScopeViewport();
            await viewer.SetCursor("default");

            // Layer refresh and the closed callback run only when this owner's modal mode was
            // actually stopped; the callback is invoked without a point.
            if (modalManager.TryStopModalMode(modalOwner))
            {
                await viewer!.LayerManager!.UpdateFromDatasetState(false);
                await onClosed.InvokeAsync();
            }
        }

        public async Task SetPointScopeEnabled(bool enabled)
        {
            // Repeating the current setting changes nothing.
            if (pointCloudCrossHairManager.IsPointCloudScopeEnabled == enabled)
            {
                return;
            }

            pointCloudCrossHairManager.IsPointCloudScopeEnabled = enabled;
            // Disabling hides the scope only while it is active; enabling shows it only when it is
            // inactive and the scope can be used.
            if (enabled is false && pointCloudCrossHairManager.IsActive)
            {
                HideScopeViewport();
                return;
            }
            if (enabled is true && pointCloudCrossHairManager.IsActive is false && CanPointCloudScopeBeUsed() is true)
            {
                await ShowScopeViewport();
            }
        }
    }
}
