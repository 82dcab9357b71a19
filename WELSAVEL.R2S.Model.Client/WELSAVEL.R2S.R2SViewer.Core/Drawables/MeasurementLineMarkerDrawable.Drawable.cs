/*
 * Ties the line markers to IDrawable and IUpdateable and sets their radii: 2D is 0.01, or 0.006
 * for projections, and 3D is five times those. The interface update ignores both view and time.
 */
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables
{
    internal abstract partial class MeasurementLineMarkerDrawable
    {
        Task IDrawable.AddToThreeScene(Scene scene) => AddToThreeScene(scene);

        Task IDrawable.RemoveFromThreeScene(Scene scene) => RemoveFromThreeScene(scene);

        Task IUpdateable.Update(IView view, SimulationTime time) => UpdateAsync();
    }

    internal sealed partial class MeasurementLineMarker2DDrawable
    {
        protected override float GetRadius(bool isProjection) => isProjection ? 0.006f : 0.01f;
    }

    internal sealed partial class MeasurementLineMarker3DDrawable
    {
        protected override float GetRadius(bool isProjection) => isProjection ? 0.03f : 0.05f;
    }
}
