namespace WELSAVEL.R2S.R2SViewer.Core;

public enum ViewMode
{
    None = 0,
    Spherical = 1,
    PointCloud = 2,
    Plan = 3,
    ThreeD = 4,
    DoubleScreen = 5,
    EditMode = 6,
    Draft = 7,
    Overlay2D = 8,
    PointCloudTopDown = 9,
    PlanViewForVectorSelection = 10,
    Hotspot = 11,
    Asset = 12,

    Virtual360View = Spherical,
    Экстерьер360 = Spherical,
    Point = PointCloud,
    PointCloud360 = PointCloud,
    Tween = PointCloud,
    Flat = Plan,
    Image = Plan,
    Planimetry = Plan,
    Orthographic = Plan,
    Orthogonal = Plan,
    Main = ThreeD,
    BirdsEye = PointCloudTopDown,
}
