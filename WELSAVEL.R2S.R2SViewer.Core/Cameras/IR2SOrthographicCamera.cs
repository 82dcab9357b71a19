/*
 * Extends the camera contract with frustum resizing and far-plane access for orthographic cameras.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Cameras;

public interface IR2SOrthographicCamera : IR2SCamera
{
    Task ResizeFrustum(double left, double right, double top, double bottom);

    Task SetFar(double far);

    Task<double> GetFar();
}
