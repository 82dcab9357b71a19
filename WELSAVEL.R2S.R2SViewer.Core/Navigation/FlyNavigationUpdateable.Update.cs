using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.R2SViewer.Core.Navigation;

public partial class FlyNavigationUpdateable
{
    /// <summary>
    /// The speed at which the view turns, in radians per second.
    /// </summary>
    private const double TurnSpeed = Math.PI / 2;

    /// <summary>
    /// Moves and turns the view for the keys held down: w/s (or the up and down arrows) fly forwards and backwards
    /// along the line of sight, a/d move sideways, q/e move down and up, f/h (or the left and right arrows) turn left
    /// and right, t/g look up and down and r levels the view.
    /// </summary>
    public Task Update(IView view, SimulationTime time)
    {
        if (pressedKeys.Count == 0)
            return Task.CompletedTask;

        // Movement scales with frame time. At TargetSpeed 2 and 0.5 s this gives 1, and turning
        // gives π/4.
        var seconds = time.TimeSinceLastUpdate.TotalSeconds;
        var distance = TargetSpeed * seconds;
        var turn = TurnSpeed * seconds;

        var forward = SphericalCoordinate.FromYawPitch(view.Yaw, view.Pitch).ToVector3D();
        var right = new SphericalCoordinate(Math.PI / 2 - view.Yaw, 0, 1).ToVector3D();

        var movement = Vector3D.Zero;
        if (IsPressed("w", "ArrowUp"))
            movement += forward;
        if (IsPressed("s", "ArrowDown"))
            movement -= forward;
        if (IsPressed("d"))
            movement += right;
        if (IsPressed("a"))
            movement -= right;
        if (IsPressed("e"))
            movement += Vector3D.UnitZ;
        if (IsPressed("q"))
            movement -= Vector3D.UnitZ;

        // Groups all changes; finally ends the group even when one throws.
        view.BeginInitialize();
        try
        {
            // Skips normalising a zero vector, for example when w and s are both held.
            if (movement != Vector3D.Zero)
            {
                // Normalising keeps diagonal movement at the same speed as straight movement.
                view.Position += Vector3D.Multiply(distance, Vector3D.Normalize(movement));
                view.OverlayCameraPosition = view.Position * 2;
            }

            if (IsPressed("f", "ArrowLeft"))
                view.Yaw = Radians.RestrictTo2Pi(view.Yaw + turn);
            if (IsPressed("h", "ArrowRight"))
                view.Yaw = Radians.RestrictTo2Pi(view.Yaw - turn);
            // Pitch stays within 0 to π; r sets it to π/2.
            if (IsPressed("t"))
                view.Pitch = Math.Min(Math.PI, view.Pitch + turn);
            if (IsPressed("g"))
                view.Pitch = Math.Max(0, view.Pitch - turn);
            if (IsPressed("r"))
                view.Pitch = Math.PI / 2;
        }
        finally
        {
            view.EndInitialize();
        }

        return Task.CompletedTask;
    }

    private bool IsPressed(params string[] keys) => keys.Any(pressedKeys.Contains);
}
