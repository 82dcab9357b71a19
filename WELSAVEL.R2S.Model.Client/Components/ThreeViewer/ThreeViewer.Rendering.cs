using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using ThreeCS.Core;
using ThreeCS.Objects;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using WELSAVEL.R2S.Mathematics;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    #region Rendering

    /// <summary>
    /// Handles the asynchronous processing of asset changes.
    /// </summary>
    /// <param name="assetChanged">
    /// A value indicating whether the asset has changed or if the current asset index has changed. 
    /// If <see langword="true"/>, a re-render of the UI is required to reflect the changes in the building.
    /// </param>
    public async Task ProcessAssetChanged(bool assetChanged)
    {
        // Allow this method to re-render UI if, and only if the building changes.
        // This is because this method is sometimes calls when the internal PNext viewer is loading things
        // according to the URL. During that process, re-renders must be stopped, otherwise the PNext viewer
        // stops sending data, and then just says "loading..." forever.

        if (!await CanProcessAssetChanged(assetChanged))
            return;

        // HasFocussed stays false until the asset is shown. If a change fails, the next call is
        // still processed, because CanProcessAssetChanged accepts any call while HasFocussed is
        // false.
        HasFocussed = false;
        hadPointCloudLoaded = false;
        // The IsAssetFlat setter also picks ActiveViewer: the flat viewer when true, otherwise the
        // spherical one.
        IsAssetFlat = Asset is { IsPlan: true } or FlatImageAsset;

        if (IsAssetFlat)
            View.ViewMode = ViewMode.Overlay2D;
        else if (!View.IsPointCloudMode)
            View.ViewMode = ViewMode.Spherical;

        UrlUpdater?.CancelToken();
        await UnfocusOldViewer();

        // When only the sub-asset changed, the old viewer is unfocused and the Blazor re-render is
        // turned off. Nothing is loaded.
        if (!assetChanged)
        {
            shouldRenderBlazor = false;
            return;
        }
        shouldRenderBlazor = true;

        // The error is held so the search marker and resize below still run. It is then rethrown
        // with its original stack.
        Exception? exception = null;
        try
        {
            if (IsUrlUpdatesEnabled)
            {
                await UpdateFromUrl(assetChanged);
            }
            if (IsAssetSpherical)
            {
                await OnAssetChangedSpherical();
            }
            else if (IsAssetFlat)
            {
                await OnAssetChangedFlat();
            }

            await ViewerTooltipRef.HideTooltip(null);
            HasFocussed = true;

            onFocusus?.Invoke(this, EventArgs.Empty);

            if (!IsDisposed)
            {
                // While the measurement side pane holds the modal, both cameras show only the
                // point cloud, with the image overlays off.
                if (ModalManager.IsModalModeEnabled && ModalManager.ModalOwners.Contains(ModalOwner.MeasurementSidePane))
                {
                    await LayerManager.UpdateFromDatasetState();
                    await LayerManager.Enable((IR2SCamera)Scene.PrimaryOverlay2DCamera,
                                              Layer.PointCloud);
                    await LayerManager.Disable((IR2SCamera)Scene.PrimaryOverlay2DCamera,
                                               Layer.OverlaySphericalImage,
                                               Layer.OverlayFlatImage);

                    await LayerManager.Enable((IR2SCamera)Scene.PrimaryPerspectiveCamera,
                                              Layer.PointCloud);
                    await LayerManager.Disable((IR2SCamera)Scene.PrimaryPerspectiveCamera,
                                               Layer.OverlaySphericalImage,
                                               Layer.OverlayFlatImage);
                }
                else
                {
                    await LayerManager.UpdateFromDatasetState();
                }

                if (ActiveViewer != null && ActiveViewer.TileManager != null)
                {
                    // Changes in the active tile loader mark tile-queue work and request a redraw.
                    ActiveViewer.TileManager.TileLoader.ViewChanged += HandleActiveViewerOnViewChanged!;

                    await OnCurrentAssetChanged.InvokeAsync(this);
                    await OnViewChangedComplete.InvokeAsync(this);
                }
            }
        }
        catch (Exception ex)
        {
            exception = ex;
        }

        await UpdatePositionSearchPointDrawable();

        // The resize runs after a 300 ms wait and then recomputes sizes, level of detail and
        // cameras for the new asset.
        await Task.Delay(300);
        await OnWindowResize();

        if (exception is not null) ExceptionDispatchInfo.Capture(exception).Throw();
    }

    /// <summary>
    /// Switches the viewer to flat image mode, removing tags and position search points and configuring overlay cameras.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    async Task OnAssetChangedFlat()
    {
        if (IsDisposed || Scene is null || FlatImageViewer is null) return;

        // Markers placed in 3D space are removed before switching to the plan camera.
        await RemovePositionSearchPointDrawable();
        await RemoveTagPositionPointDrawable();

        Scene.PrimaryPerspectiveCamera = Scene.Perspective2DCamera;

        // The view and the camera are both set to zero rotation, so the plan is seen straight on.
        View.Roll = 0D;
        View.Pitch = 0D;
        View.Yaw = 0D;

        await Scene.PrimaryPerspectiveCamera.SetRotation(0, 0, 0, "ZXY");


        await LayerManager.Set(Scene.PrimaryPerspectiveCamera,
                               Layer.BaseMap, Layer.FlatImage);

        ActiveViewer = FlatImageViewer;

        await ShowLoadingOverlay();

        // The loading overlay is only shown while the asset is being focussed.
        await FlatImageViewer.Focus(Asset);

        await HideLoadingOverlay();

        await ResetOrthographicCameraRotations();
    }

    /// <summary>
    /// Switches the viewer to spherical image mode, configuring cameras and layers for 3D image overlays.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    async Task OnAssetChangedSpherical()
    {
        if (IsDisposed || Scene is null) return;
        // The primary camera is switched before the null check, so it may become null here.
        Scene.PrimaryPerspectiveCamera = Scene.Perspective3DCamera;
        IR2SPerspectiveCamera? perspective3DCamera = Scene.Perspective3DCamera;
        if (perspective3DCamera is null) return;

        View.CurrentSubAssetIndex = 0;

        ActiveViewer = SphericalImageViewer;

        await ShowLoadingOverlay();
        await SphericalImageViewer.Focus(Asset);
        await HideLoadingOverlay();

        // Focusing can take a while, and the component may have been disposed during it. In that
        // case the layers are left alone.
        if (IsDisposed) return;

        await LayerManager.Set(perspective3DCamera);

        // Only initialize point cloud layer when in point cloud mode
        if (View.IsPointCloudMode)
        {
            await LayerManager.EnablePointCloud();
        }
        else
        {
            await LayerManager.EnableSpherical();
        }
    }
    #endregion
}
