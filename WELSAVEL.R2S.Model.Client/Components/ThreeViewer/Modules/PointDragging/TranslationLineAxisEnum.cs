/*
 * Axis a translation line runs along: X, Y, Z, or None.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;

public enum TranslationLineAxisEnum
{
    X,
    Y,
    Z,
    None
}
