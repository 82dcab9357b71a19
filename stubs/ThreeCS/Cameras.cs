// Stand-in for the ThreeCS cameras: projection and world matrices are computed for real, the three.js way
// (matrices in System.Numerics row-vector layout, whose element order equals three.js' column-major elements). Nothing is drawn.
using System.Globalization;
using System.Numerics;

namespace ThreeCS;

public interface ICamera : IObject3D
{
}

public abstract class Camera : Object3DBase, ICamera
{
    protected Camera(Three three)
        : base(three)
    {
    }

    public double Zoom { get; private set; } = 1;

    public abstract Matrix4x4 ProjectionMatrix { get; }

    public Matrix4x4 ProjectionMatrixInverse => Invert(ProjectionMatrix);

    public Matrix4x4 MatrixWorldInverse => Invert(MatrixWorld);

    public async Task SetZoom(double zoom)
    {
        Zoom = zoom;
        await Set("zoom", zoom);
    }

    /// <summary>Hands the projection matrix for the current settings to the JS object.</summary>
    public async Task UpdateProjectionMatrix()
    {
        await Js("set", "projectionMatrix", ToElements(ProjectionMatrix));
        await Js("set", "projectionMatrixInverse", ToElements(ProjectionMatrixInverse));
    }

    /// <summary>Hands the world matrix for the current transform to the JS object.</summary>
    public async Task UpdateMatrixWorld(bool force = false)
    {
        // force is ignored and both matrices are sent on every call; in three.js, force makes the
        // world matrix be recomputed even when it is not flagged as needing an update.
        await Js("set", "matrixWorld", ToElements(MatrixWorld));
        await Js("set", "matrixWorldInverse", ToElements(MatrixWorldInverse));
    }

    protected static double Argument(object?[]? args, int index, double fallback) =>
        args is not null && args.Length > index && args[index] is IConvertible value ? value.ToDouble(CultureInfo.InvariantCulture) : fallback;

    private static Matrix4x4 Invert(Matrix4x4 matrix) => Matrix4x4.Invert(matrix, out Matrix4x4 inverse) ? inverse : default;
}

public class PerspectiveCamera : Camera
{
    protected PerspectiveCamera(Three three)
        : base(three)
    {
    }

    /// <summary>Vertical field of view in degrees.</summary>
    public double Fov { get; private set; } = 50;

    public double Aspect { get; private set; } = 1;

    public double Near { get; private set; } = 0.1;

    public double Far { get; private set; } = 2000;

    public override Matrix4x4 ProjectionMatrix
    {
        get
        {
            double top = Near * System.Math.Tan(System.Math.PI / 180 * 0.5 * Fov) / Zoom;
            double height = 2 * top, width = Aspect * height, left = -0.5 * width;
            double right = left + width, bottom = top - height;
            // Each element is cast to float because Matrix4x4 holds single precision, while
            // three.js keeps its matrix elements as double-precision JS numbers, so low digits can
            // differ. For example, Fov 50, Aspect 1, Near 0.1 and Zoom 1 give top = 0.1 * tan(25°)
            // ≈ 0.04663, width ≈ 0.09326 and a first element of 0.2 / 0.09326 ≈ 2.1445.
            return new Matrix4x4(
                (float)(2 * Near / (right - left)), 0, 0, 0,
                0, (float)(2 * Near / (top - bottom)), 0, 0,
                (float)((right + left) / (right - left)), (float)((top + bottom) / (top - bottom)), (float)(-(Far + Near) / (Far - Near)), -1,
                0, 0, (float)(-2 * Far * Near / (Far - Near)), 0);
        }
    }

    /// <summary>Registers with { fov, aspect, near, far }.</summary>
    protected override async Task RegisterAsync(params object?[]? args)
    {
        Fov = Argument(args, 0, Fov);
        Aspect = Argument(args, 1, Aspect);
        Near = Argument(args, 2, Near);
        Far = Argument(args, 3, Far);
        await base.RegisterAsync(args);
        await UpdateProjectionMatrix();
    }

    public async Task SetAspect(double aspect)
    {
        Aspect = aspect;
        await Set("aspect", aspect);
    }

    public async Task SetNear(double near)
    {
        Near = near;
        await Set("near", near);
    }

    public async Task SetFar(double far)
    {
        Far = far;
        await Set("far", far);
    }

    public Task<double> GetFar() => Task.FromResult(Far);
}

public class OrthographicCamera : Camera
{
    protected OrthographicCamera(Three three)
        : base(three)
    {
    }

    public double Left { get; private set; } = -1;

    public double Right { get; private set; } = 1;

    public double Top { get; private set; } = 1;

    public double Bottom { get; private set; } = -1;

    public double Near { get; private set; } = 0.1;

    public double Far { get; private set; } = 2000;

    public override Matrix4x4 ProjectionMatrix
    {
        get
        {
            double dx = (Right - Left) / (2 * Zoom), dy = (Top - Bottom) / (2 * Zoom);
            double cx = (Right + Left) / 2, cy = (Top + Bottom) / 2;
            double left = cx - dx, right = cx + dx, top = cy + dy, bottom = cy - dy;
            double w = 1 / (right - left), h = 1 / (top - bottom), p = 1 / (Far - Near);
            // Cast to float as in the perspective matrix, so it carries single precision where
            // three.js keeps doubles; with the defaults (-1, 1, 1, -1, 0.1, 2000) the diagonal is
            // 1, 1 and about -0.001.
            return new Matrix4x4(
                (float)(2 * w), 0, 0, 0,
                0, (float)(2 * h), 0, 0,
                0, 0, (float)(-2 * p), 0,
                (float)(-(right + left) * w), (float)(-(top + bottom) * h), (float)(-(Far + Near) * p), 1);
        }
    }

    /// <summary>Registers with { left, right, top, bottom, near, far }.</summary>
    protected override async Task RegisterAsync(params object?[]? args)
    {
        Left = Argument(args, 0, Left);
        Right = Argument(args, 1, Right);
        Top = Argument(args, 2, Top);
        Bottom = Argument(args, 3, Bottom);
        Near = Argument(args, 4, Near);
        Far = Argument(args, 5, Far);
        await base.RegisterAsync(args);
        await UpdateProjectionMatrix();
    }

    public async Task ResizeFrustum(double left, double right, double top, double bottom)
    {
        await Set("left", Left = left);
        await Set("right", Right = right);
        await Set("top", Top = top);
        await Set("bottom", Bottom = bottom);
    }

    public async Task SetFar(double far)
    {
        Far = far;
        await Set("far", far);
    }

    public Task<double> GetFar() => Task.FromResult(Far);
}
