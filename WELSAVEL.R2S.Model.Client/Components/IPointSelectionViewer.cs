/*
 * Describes a viewer in which points can be picked on a project's asset. It reports the kind of
 * asset shown through several flags and exposes the per-kind sub-viewers together with the scene,
 * layer, viewport and measurement services. It also raises click and resize events. Only the drag
 * engine and the viewer mode can be set through it.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.R2SViewer.Core;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components;

public interface IPointSelectionViewer : IViewer
{
    Project Project { get; }
    Asset Asset { get; }
    bool IsAssetFlat { get; }
    bool IsAssetPointCloudAlignedSpherical { get; }
    bool IsAssetAPlanWithCoordinates { get; }
    bool IsAssetM360 { get; }
    bool IsAssetM360PointSelectionAllowed { get; }
    bool IsMinimap { get; }
    bool CanSetPosition { get; }
    PointCloudViewer PointCloudViewer { get; }
    FlatImageViewer FlatImageViewer { get; }
    View View { get; }
    PointCloudId[] AlignedPointCloudIds { get; }
    /// <summary>
    /// Paired calls that show a tag position marker at a 3D point and remove it again.
    /// </summary>
    Task UpdateTagPositionPointDrawable(Vector3D vector3D);
    Task RemoveTagPositionPointDrawable();

    event EventHandler<ViewerClickedEventArgs> Clicked;
    event EventHandler<ViewerResizedEventArgs> Resized;

    LayerManager LayerManager { get; }
    R2SScene Scene { get; }
    ViewportManager ViewportManager { get; }
    SphericalImageViewer SphericalImageViewer { get; }
    WindowInfo WindowInfo { get; }
    PointDragEngine? PointDragEngine { get; set; }
    ViewerMeasurementEngine ViewerMeasurementEngine { get; }
    ViewerMode Mode { get; set; }


    Three Three { get; }
}
