using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.DataTransfer;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal class PlanHotspotMethod : IMeasurementMethod
{
    public async ValueTask<bool> AddPoint(IMeasurement currentMeasurement, ThreeViewer viewer, WindowInfo windowInfo, Viewport viewport)
    {
        Vector3D pointWorld = new Vector3D(viewer.FlatImageViewer.MouseOverNdcXY!.Value.X, viewer.FlatImageViewer.MouseOverNdcXY!.Value.Y, 0);

        SphericalCoordinate hoveredSphericalPoint = new SphericalCoordinate(pointWorld.X, pointWorld.Y, 0);
        Vector3D pointView = pointWorld;
        await currentMeasurement.AddPoint(viewer, pointWorld, pointView, hoveredSphericalPoint.Normalize(), viewer.Scene.Overlay2DScene);
        
        if (!currentMeasurement.PrimaryMeasurementPointsComplete)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Disables the image layers on the overlay camera
    /// </summary>
    private async Task CloseCanvases(LayerManager layerManager, R2SScene scene)
    {
        await layerManager.Disable(scene.PrimaryOverlay2DCamera, Layers.Z_Image_3DMesh,
            Layers.Z_SphericalImage, Layers.Z_SphericalImageSurround);
        
        await Task.CompletedTask;
    }

    private async Task OpenCanvases()
    {
        await Task.CompletedTask;
    }
}
