/*
 * Stores a new position, saves it at once when auto-save is on, keeps pan and tilt in step with
 * drag positions, and re-renders.
 */
using Position3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;

namespace WELSAVEL.R2S.Model.Client.Components.PointSelection;

public partial class PointSelectionTool
{
    private void OnPositionChanged(Position3D position)
    {
        Position = position;
        // Position is set first so that the auto-save sends the new value.
        RaiseAutoSave();
        StateHasChanged();
    }

    /// <summary>
    ///     Saves the position straight away when <see cref="AutoSave" /> is on.
    /// </summary>
    private async void RaiseAutoSave()
    {
        if (AutoSave && Position.HasValue)
        {
            await OnSaved.InvokeAsync(Position);
        }
    }

    private async void PointDragEngine_PositionChanged(object sender, Position3D? position)
    {
        // A null position from the drag engine is ignored, so the last position, pan and tilt stay
        // as they are.
        if (position is not { } value)
        {
            return;
        }

        OnPositionChanged(value);
        (Pan, Tilt) = SelectionHelper.GetPanAndTilt(value);
        await InvokeAsync(StateHasChanged);
    }
}
