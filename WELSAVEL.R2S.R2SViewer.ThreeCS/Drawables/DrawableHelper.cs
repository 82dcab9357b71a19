/*
 * Shared render-order constants; text has the higher value, so it draws after markers.
 */
using System.Runtime.CompilerServices;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public static class DrawableHelper
{
    public const float MarkerRenderOrder = 10f;
    public const float TextRenderOrder = 20f;
}
