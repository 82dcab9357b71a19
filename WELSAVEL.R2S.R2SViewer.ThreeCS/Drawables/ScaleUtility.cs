namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

/// <summary>
/// Example: with layer height 2, one pixel is 1 object unit and one cm is 0.02 units.
/// </summary>
internal class ScaleUtility
{
    // 2D views presume a pixel = objectSpaceLayerHeight*0.5 scale
    internal const double FlatPixelToObjectScaleFactor = 0.5;

    // 3D views presume a cm = objectSpaceLayerHeight/100 scale
    internal const double SphericalCmToMScaleFactor = 100;
}
