using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

namespace WELSAVEL.R2S.Model.Client.Components.SelectionHelper
{
    public partial class SharedSelectionHelper
    {
        /// <summary>
        /// Every argument is stored as given. Methods that use viewer or pointCloudCrossHairManager
        /// expect them to be non-null.
        /// </summary>
        public SharedSelectionHelper(IPointSelectionViewer viewer, PointCloudCrossHairManager pointCloudCrossHairManager, ModalManager modalManager)
        {
            this.viewer = viewer;
            this.pointCloudCrossHairManager = pointCloudCrossHairManager;
            this.modalManager = modalManager;
        }

        public Task StartSettingPosition() => InitializeMeasurementMode();

        public Task StopSettingPosition(ModalOwner modalOwner, EventCallback<Vector3D?> onClosed) => StopMeasurementMode(modalOwner, onClosed);

        public Task TogglePointCloudScope(bool enabled) => SetPointScopeEnabled(enabled);

        /// <summary>
        /// The scope (a magnified view of the point cloud under the cursor) needs a point cloud aligned with the asset.
        /// </summary>
        public bool CanPointCloudScopeBeUsed() =>
            viewer is not null && (viewer.View?.IsPointCloudMode == true || viewer.AlignedPointCloudIds is { Length: > 0 });

        /// <summary>
        /// The viewport is set up before the crosshair is marked active, so IsActive is only true
        /// once the viewport exists.
        /// </summary>
        public async Task ShowScopeViewport()
        {
            await ShowPointSelectionViewport();
            pointCloudCrossHairManager.IsActive = true;
        }

        /// <summary>
        /// Only clears the flag; the viewport set up by ShowScopeViewport is not torn down here.
        /// </summary>
        public void HideScopeViewport()
        {
            pointCloudCrossHairManager.IsActive = false;
        }

        /// <summary>
        /// The direction of a position seen from the origin of a spherical image, in radians.
        /// </summary>
        public (double? Pan, double? Tilt) GetPanAndTilt(Vector3D? position)
        {
            // No position gives (null, null) rather than a direction.
            if (position is not { } value)
            {
                return (null, null);
            }

            var sphericalCoordinate = SphericalCoordinate.FromVector3D(value);
            return (sphericalCoordinate.Pan, sphericalCoordinate.Tilt);
        }
    }
}
