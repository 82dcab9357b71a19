/*
 * Creates an orthographic camera in two steps: the constructor binds it to the given Three
 * instance, then RegisterAsync receives the six frustum bounds. The camera is returned only after
 * that registration has been awaited.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System.Numerics;
using ThreeCS;
using ThreeCS.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;

public partial class ThreeOrthographicCamera : OrthographicCamera
    , IR2SOrthographicCamera
{
    /// <summary>
    /// Factory Method for Creating ThreeOrthographicCamera
    /// </summary>
    public static async Task<ThreeOrthographicCamera> CreateThreeOrthographicCamera(Three three, float left, float right, float top, float bottom, float near, float far)
    {
        ThreeOrthographicCamera camera = new(three);
        // The bounds go over as a positional array, so the order left, right, top, bottom, near,
        // far here is the order in which registration receives them.
        await camera.RegisterAsync(new object[] { left, right, top, bottom, near, far });
        return camera;
    }
}
