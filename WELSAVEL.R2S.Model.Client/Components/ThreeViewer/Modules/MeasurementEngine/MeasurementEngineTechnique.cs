/*
 * Measurement techniques: point cloud, aligned point cloud, photogrammetric or plan, plus None.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public enum MeasurementEngineTechnique
{
    None,
    PointCloud,
    Photogrammetric,
    PointCloudAligned,
    Plan
}
