/*
 * Holds shared sizes for measurement drawables: a radius, a projection size reduction and a drag
 * control height.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables
{
    internal static class MeasurementDrawableConstants
    {
        internal static float Radius { get; } = 0.25f;
        internal static float ProjectSizeReduction { get; } = 0.25f;
        internal static double DragControlHeight { get; } = 0.01;
    }
}
