/*
 * Connects the label drawables to IDrawable and IUpdateable, and sets how each label keeps its
 * size on screen. 2D labels scale by 1 / zoom; 3D ones by distance / zoom, so a label 20 units
 * away at zoom 4 gets 5.
 */
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLabelDrawable
{
    Task IDrawable.AddToThreeScene(Scene targetScene) => AddToSceneAsync(targetScene);

    Task IDrawable.RemoveFromThreeScene(Scene scene) => RemoveFromSceneAsync(scene);

    /// <summary>
    /// The simulation time is not used.
    /// </summary>
    Task IUpdateable.Update(IView view, SimulationTime time) => UpdateAsync(view);
}

internal sealed partial class MeasurementPointLabel2DDrawable
{
    public override double GetZoomScale(double distance, double zoom) => 1 / zoom;
}

internal sealed partial class MeasurementPointLabel3DDrawable
{
    public override double GetZoomScale(double distance, double zoom) => distance / zoom;
}

internal sealed partial class MeasurementAreaLabel2DDrawable
{
    public override double GetZoomScale(double distance, double zoom) => 1 / zoom;
}

internal sealed partial class MeasurementDistance2DDrawable
{
    public override double GetZoomScale(double distance, double zoom) => 1 / zoom;
}

internal sealed partial class MeasurementDistance3DDrawable
{
    public override double GetZoomScale(double distance, double zoom) => distance / zoom;
}
