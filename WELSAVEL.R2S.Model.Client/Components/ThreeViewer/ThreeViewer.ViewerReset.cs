/*
 * Holds the viewer's readiness polling and its reset helpers. TryWaitForInitialize checks every
 * 100 ms until initialisation completes or the retry limit is hit. The reset methods unfocus
 * whichever sub-viewers exist and clear projected points and sync hotspots. Both camera overloads
 * apply zoom and position, one optionally adding rotation, and then refresh the projection and
 * world matrices.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

#nullable enable

/// <summary>
/// This is the partial implementation of the main functionality of the viewer
/// </summary>
public partial class ThreeViewer
{
    /// <summary>
    /// Waits for the viewer to be initialized. It then returns if the viewer is initialized and ready for use
    /// </summary>
    /// <returns></returns>
    public async Task<bool> TryWaitForInitialize(int retryCount = 0) 
    {
        if (InitialiseHasCompleted)
            return true;

        // 500 retries of 100 ms each give roughly 50 s before giving up; each retry is a further
        // recursive await.
        if (retryCount == 500)
            return false; // fail after 50s of waiting.

        await Task.Delay(100);
        return await TryWaitForInitialize(retryCount + 1);
    }
    
    /// <summary>
    /// Unfocuses each sub-viewer that is present. The point cloud viewer is skipped in the minimap,
    /// and only when it is unfocused is hadPointCloudLoaded cleared.
    /// </summary>
    public async Task ResetRepositionsAsync()
    {
        // 3602D
        ShouldRender3602dHotspots = false;
        if (FlatImageViewer != null)
            await FlatImageViewer.Unfocus();

        // Spherical Images
        if (SphericalImageViewer != null)
            await SphericalImageViewer.Unfocus();
        
        // Point CLouds
        if (PointCloudViewer != null && !IsMinimap)
        {
            await PointCloudViewer.Unfocus();
            hadPointCloudLoaded = false;
        }

        if (ComponentViewer != null)
            await ComponentViewer.Unfocus();
    }

    /// <summary>
    /// A spherical asset unfocuses only the flat viewer. A flat asset unfocuses the spherical,
    /// point cloud and component viewers. The sync hotspots are reset either way.
    /// </summary>
    private async Task ResetPointProjectionsAsync()
    {
        await RemovePositionSearchPointDrawable();
        await RemoveTagPositionPointDrawable();

        // 3602D
        if (IsAssetSpherical)
            await FlatImageViewer.Unfocus();

        // Spherical Images
        else if (IsAssetFlat)
        {
            await SphericalImageViewer.Unfocus();

            // Point CLouds
            if (PointCloudViewer != null && !IsMinimap)
            {
                await PointCloudViewer.Unfocus();
                hadPointCloudLoaded = false;
            }

            if (ComponentViewer != null)
            {
                await ComponentViewer.Unfocus();
            }
        }

        ResetSyncHotspots();

    }

    public async ValueTask ResetOrthographicCameraAsync(IR2SPerspectiveCamera camera, double pitch, double roll, double yaw, double zoom, Vector3D position)
    {
        if (IsAssetSpherical)
        {
            // Rotation is applied only for spherical assets, using Euler order "ZXY".
            await ((IR2SCamera)camera).SetRotation(pitch, roll, yaw, "ZXY");
        }

        await ((IR2SCamera)camera).SetZoom(zoom);
        ((IR2SCamera)camera).SetPosition(position);
        // Matrices are refreshed after zoom and position change so the camera's projection and
        // world transform reflect the new values.
        await((IR2SCamera)camera).UpdateProjectionMatrix();
        await((IR2SCamera)camera).UpdateMatrixWorld(false);
    }

    /// <summary>
    /// Static variant without rotation that can be called without a viewer instance.
    /// </summary>
    public static async ValueTask ResetOrthographicCameraAsync(IR2SPerspectiveCamera camera, double zoom, Vector3D position)
    {
        await ((IR2SCamera)camera).SetZoom(zoom);
        ((IR2SCamera)camera).SetPosition(position);
        await((IR2SCamera)camera).UpdateProjectionMatrix();
        await((IR2SCamera)camera).UpdateMatrixWorld(false);
    }
}
