/*
 * Anchor positions for a dock pane: four corners, top and left.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DockPane;

public enum DockPanePosition
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Top,
    Left
}
