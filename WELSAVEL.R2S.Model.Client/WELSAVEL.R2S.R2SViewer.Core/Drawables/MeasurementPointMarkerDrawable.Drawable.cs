using ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementPointMarkerDrawable
{
    Task IDrawable.AddToThreeScene(Scene targetScene) => AddToThreeScene(targetScene);

    Task IDrawable.RemoveFromThreeScene(Scene scene) => RemoveFromThreeScene(scene);

    /// <summary>
    /// The view and time are ignored. Every update rebuilds the sphere.
    /// </summary>
    Task IUpdateable.Update(IView view, SimulationTime time) => UpdateAsync();
}

internal sealed partial class MeasurementPointMarker2DDrawable
{
    /// <summary>
    /// On a flat image the marker keeps its size on screen: it shrinks as the view zooms in.
    /// </summary>
    public override double GetZoomScale(double distance, double zoom) => 1 / zoom;

    /// <summary>
    /// Matches the line marker radii.
    /// </summary>
    protected override float GetRadius(bool isProjection) => isProjection ? 0.006f : 0.01f;
}

internal sealed partial class MeasurementPointMarker3DDrawable
{
    /// <summary>
    /// In the 3D scene the marker keeps its size on screen: it grows with its distance from the camera.
    /// </summary>
    public override double GetZoomScale(double distance, double zoom) => distance / zoom;

    protected override float GetRadius(bool isProjection) => isProjection ? 0.03f : 0.05f;
}
