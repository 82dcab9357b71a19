/*
 * Maps the line drawables onto IDrawable and IUpdateable and sets their base width and height
 * padding. Each 3D size is five times the matching 2D one, and projection lines are thinner in
 * both.
 */
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLineDrawable
{
    Task IDrawable.AddToThreeScene(Scene targetScene) => AddToThreeScene(targetScene);

    Task IDrawable.RemoveFromThreeScene(Scene scene) => RemoveFromThreeScene(scene);

    /// <summary>
    /// Both the view and the time are ignored; Update takes no arguments.
    /// </summary>
    Task IUpdateable.Update(IView view, SimulationTime time) => Update();
}

internal sealed partial class MeasurementLine2DDrawable
{
    protected override float GetLineWidth(bool isProjection) => isProjection ? 0.003f : 0.005f;

    protected override float GetHeightPadding(bool isProjection) => isProjection ? 0.002f : 0.004f;
}

internal sealed partial class MeasurementLine3DDrawable
{
    protected override float GetLineWidth(bool isProjection) => isProjection ? 0.015f : 0.025f;

    protected override float GetHeightPadding(bool isProjection) => isProjection ? 0.01f : 0.02f;
}
