/*
 * Four directions; each -wards name is an alias with the same value.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;

public enum MovementDirectionEnum
{
    Right,
    Left,
    Up,
    Down,
    Rightwards = Right,
    Leftwards = Left,
    Upwards = Up,
    Downwards = Down
}
