namespace WELSAVEL.R2S.R2SViewer.Core;

public enum ViewMode
{
    None = 0,
    Spherical = 1,
    PointCloud = 2,
    Plan = 3,
    ThreeD = 4
}
