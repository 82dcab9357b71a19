using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;

public partial class ThreeOrthographicCamera
{
    private R2SLayersAdapter? layers;

    protected ThreeOrthographicCamera(Three three)
        : base(three)
    {
    }

    /// <summary>
    /// Creates a camera seeing the box between the planes left, right, top, bottom, near and far.
    /// </summary>
    public static Task<ThreeOrthographicCamera> CreateAsync(Three three, double left, double right, double top, double bottom, double near, double far)
    {
        // The values are narrowed to float for the ThreeCS factory, so precision beyond float is
        // lost.
        return CreateThreeOrthographicCamera(three, (float)left, (float)right, (float)top, (float)bottom, (float)near, (float)far);
    }

    /// <summary>
    /// The adapter is made on first use and then reused, so every call returns the same wrapper.
    /// </summary>
    IR2SLayers IR2SCamera.Layers => layers ??= new R2SLayersAdapter(Layers);

    /// <summary>
    /// The task is already complete; it only wraps the current Position.
    /// </summary>
    public Task<Vector3D> GetPosition() => Task.FromResult(Position);
}
