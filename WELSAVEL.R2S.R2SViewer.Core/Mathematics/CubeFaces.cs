/*
 * Names the six faces of a cube with fixed indices 0 to 5.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Mathematics;

public enum CubeFaces
{
    Front = 0,
    Right = 1,
    Back = 2,
    Left = 3,
    Top = 4,
    Bottom = 5,
}
