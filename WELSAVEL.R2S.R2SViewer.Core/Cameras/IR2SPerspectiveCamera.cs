/*
 * Extends the camera contract with aspect, near and far-plane settings for perspective cameras.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Cameras;

public interface IR2SPerspectiveCamera : IR2SCamera
{
    Task SetAspect(double aspect);

    Task SetNear(double near);

    Task SetFar(double far);

    Task<double> GetFar();
}
