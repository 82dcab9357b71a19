/*
 * Lets a ThreeCS perspective camera serve as the viewer's camera: it creates the camera, exposes
 * its layers through an adapter and reports its position as a completed task.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;

public partial class ThreePerspectiveCamera
{
    private R2SLayersAdapter? layers;

    protected ThreePerspectiveCamera(Three three)
        : base(three)
    {
    }

    /// <summary>
    /// Creates a camera with a vertical field of view in degrees.
    /// </summary>
    public static Task<ThreePerspectiveCamera> CreateAsync(Three three, double fov, double aspect, double near, double far)
    {
        // The arguments are narrowed to float for the creation call, so precision beyond single is
        // lost.
        return CreateThreePerspectiveCamera(three, (float)fov, (float)aspect, (float)near, (float)far);
    }

    /// <summary>
    /// The adapter is made on first use and the same one is returned afterwards.
    /// </summary>
    IR2SLayers IR2SCamera.Layers => layers ??= new R2SLayersAdapter(Layers);

    public Task<Vector3D> GetPosition() => Task.FromResult(Position);
}
