/*
 * Works out what a measurement helper panel shows, from the viewer's state, the current
 * measurement, the selected tab and a shared point cloud crosshair manager. Read-only properties
 * decide whether measuring is active, whether point cloud scope applies and which localized lock
 * message to show. UpdateLockButtonState writes the crosshair manager's scope flag, then adds or
 * removes the crosshair viewport to match. The flag it writes is the same one LockMessage reads,
 * so toggling it changes the text.
 */
using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ModelClientStrings = WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementHelperText : ComponentBase
    {
        [Inject]
        public virtual PointCloudCrossHairManager PointCloudCrossHairManager { get; set; } = null!;

        [Parameter, EditorRequired]
        public IMeasurement CurrentMeasurement { get; set; } = null!;

        [Parameter, EditorRequired]
        public MeasurementType SelectedTab { get; set; }

        [Parameter, EditorRequired]
        public virtual ThreeViewer Viewer { get; set; } = null!;

        [Parameter]
        public bool? ShowLockMessage { get; set; }

        [Parameter]
        public bool? CanLock { get; set; }

        /// <summary>
        /// True only when the measurement engine is enabled, the view is not a panorama and a
        /// measurement is in progress.
        /// </summary>
        public virtual bool IsViewerMeasuring => IsEnabled && CurrentMeasurement != null;

        public virtual bool IsEnabled => Viewer.ViewerMeasurementEngine.IsEnabled && Viewer.View.IsNotPanorama;

        /// <summary>
        /// An OR, so the controls stay enabled for an existing measurement even when the engine is
        /// disabled or the view is a panorama.
        /// </summary>
        public bool IsControlsSectionEnabled => IsEnabled || CurrentMeasurement != null;

        private string? message;

        /// <summary>
        /// The asset checks short-circuit first, so a null asset gives false without dereferencing
        /// it. With the Point or PointGroup tab selected, an available point cloud is enough. With
        /// any other tab, the current measurement must itself be a point or point group in the
        /// Placing or None state.
        /// </summary>
        public bool IsPointCloudScopeEnabled => Viewer.Asset != null && Viewer.Asset.PointCloudStatus == AssetStatus.Available && ((SelectedTab == MeasurementType.Point || SelectedTab == MeasurementType.PointGroup) ||
                                                                                                                               (CurrentMeasurement is not null &&
                                                                                                                                (CurrentMeasurement.State == MeasurementState.Placing || CurrentMeasurement.State == MeasurementState.None) &&
                                                                                                                                (CurrentMeasurement.MeasurementType == MeasurementType.Point || CurrentMeasurement.MeasurementType == MeasurementType.PointGroup)));

        /// <summary>
        /// LockMessage is empty unless the crosshair is active with scope enabled, so the divider
        /// appears only when there is lock text to separate.
        /// </summary>
        private bool showDivider => ShowLockMessage == true && CanUsePointCloudScope && LockMessage.Length > 0;

        /// <summary>
        /// The property pattern also yields an empty string when the manager is null.
        /// </summary>
        private string LockMessage => (PointCloudCrossHairManager is { IsActive: true, IsPointCloudScopeEnabled: true })
            ? Loc[nameof(ModelClientStrings.PointsLockedPointCloudScope)] + "<br />" + Loc[nameof(ModelClientStrings.ToUnlockPointsTapBackspace)]
            : "";

        /// <summary>
        /// IsPointCloudScopeEnabled is evaluated before the null-forgiving Asset access, so Asset
        /// is known non-null there. The metadata itself is assumed present. Equal BoxMin and BoxMax
        /// mean a zero-size box, which gives false.
        /// </summary>
        public bool CanUsePointCloudScope => Viewer.View.IsPointCloudMode == false
                                          && IsPointCloudScopeEnabled
                                          && Viewer.SelectedMeasurementGroup != null
                                          && Viewer.SelectedMeasurementGroup.IsLocked
                                          && Viewer.Asset!.PointCloudMetadata!.BoxMin.HasValue
                                          && Viewer.Asset.PointCloudMetadata.BoxMax.HasValue
                                          && Viewer.Asset.PointCloudMetadata.BoxMin != Viewer.Asset.PointCloudMetadata.BoxMax;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

        private async Task UpdatePointCloudMessage()
        {
            // Awaited first, so the message is rebuilt from checked data.
            await CheckPointCloudData();
            UpdateMessage();
        }

        private async Task UpdateLockButtonState(bool enabled)
        {
            // No-op when the flag is unchanged, so a repeated call cannot add or remove the
            // viewport twice.
            if (PointCloudCrossHairManager.IsPointCloudScopeEnabled == enabled)
            {
                return;
            }

            PointCloudCrossHairManager.IsPointCloudScopeEnabled = enabled;

            // Remove the viewport if we have disabled the crosshair
            // but it's currently active
            if (!enabled && PointCloudCrossHairManager.IsActive)
            {
                PointCloudCrossHairManager.RemovePointCloudCrossHairViewport(viewportManager: Viewer.ViewportManager);
                // Returning here skips the add branch, which could not match anyway because
                // enabled is false.
                return;
            }

            // Add the viewport if it is enabled, but not currently active
            // and the user is taking measurements
            if (enabled && !PointCloudCrossHairManager.IsActive 
                        && IsViewerMeasuring
                        && (Viewer.Asset?.IsSpherical ?? true)
                        && Viewer.ViewerMeasurementEngine.CanPointMeasure)
            {
                // Builds the crosshair viewport from the viewer's view, viewport manager, window
                // info and scene.
                await PointCloudCrossHairManager.SetupPointCloudCrossHairViewport(Viewer.View, Viewer.ViewportManager, Viewer.WindowInfo, Viewer.Scene);
            }
        }
    }
}
