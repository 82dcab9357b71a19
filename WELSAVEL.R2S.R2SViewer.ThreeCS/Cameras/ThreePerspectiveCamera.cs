/*
 * Creates a perspective camera in two steps: the constructor binds it to the given Three instance,
 * then RegisterAsync receives the field of view, aspect and clip planes. The camera is returned
 * only after registration has been awaited.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System.Numerics;
using ThreeCS;
using ThreeCS.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;

public partial class ThreePerspectiveCamera : PerspectiveCamera
   , IR2SPerspectiveCamera
{
    /// <summary>
    /// Factory Method for Creating ThreePerspectiveCamera
    /// </summary>
    public static async Task<ThreePerspectiveCamera> CreateThreePerspectiveCamera(Three three, float fov, float aspect, float near, float far)
    {
        ThreePerspectiveCamera camera = new(three);
        // The array is positional, so the order fov, aspect, near, far is the order in which
        // registration receives the values.
        await camera.RegisterAsync(new object[] { fov, aspect, near, far });
        return camera;
    }
}
