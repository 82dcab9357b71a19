using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public partial class ViewerMeasurementEngine
{
    public ViewerMeasurementEngine(ThreeViewer viewer, MeasurementService measurementService)
    {
        Viewer = viewer;
        this.measurementService = measurementService;
        // One permit, so only one LoadMeasurements runs at a time.
        semaphoreSlim = new SemaphoreSlim(1, 1);
        Measurements = new List<IMeasurement>();
    }

    /// <summary>
    /// The scene measurements are drawn in: the 2D overlay on a plan, the image scene otherwise.
    /// </summary>
    private ThreeCS.Scene GetScene() =>
        measurementMethod is PlanMeasurementMethod or PlanHotspotMethod ? Viewer.Scene.Overlay2DScene : Viewer.Scene.ImageScene;

    /// <summary>
    /// Whether the engine is started (the measurement tools are open).
    /// </summary>
    public bool IsInMeasurementMode { get; private set; }

    /// <summary>
    /// Whether a measurement is made of many lines (an area).
    /// </summary>
    public bool AreMultipleLineMeasurementsEnabled => MeasurementType == MeasurementType.Area;

    /// <summary>
    /// The measurement the user has selected.
    /// </summary>
    public IMeasurement SelectedMeasurement => Measurements.FirstOrDefault(m => m.IsSelected);

    /// <summary>
    /// Opens the measurement tools, with the measurement method the viewer's asset needs.
    /// </summary>
    public Task StartEngine()
    {
        // The flags are set before GetMeasurementMethod reads them. A flat asset uses the plan.
        // Photogrammetry is used only for a non-flat asset that is not in point cloud mode and not
        // an aligned spherical one. Everything else falls back to the aligned point cloud method.
        MeasurementConfiguration.UsePlan = Viewer.IsAssetFlat;
        MeasurementConfiguration.UsePhotogramtry = !Viewer.IsAssetFlat && Viewer.View?.IsPointCloudMode != true && !Viewer.IsAssetPointCloudAlignedSpherical;
        measurementMethod = GetMeasurementMethod();
        IsInMeasurementMode = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Closes the measurement tools, cancelling a measurement being made.
    /// </summary>
    public async Task StopEngine()
    {
        // Passing true discards a measurement still being made before the tools close.
        await StopMeasurement(true);
        IsInMeasurementMode = false;
    }

    /// <summary>
    /// The older name of <see cref="CancelMeasurement"/>: starts or cancels a measurement of the given type.
    /// </summary>
    public Task ChangeMeasurementMode(bool toEnable, MeasurementType measurementType) => CancelMeasurement(measurementType, toEnable);

    public ValueTask OnClick(Viewport viewport, System.Numerics.Vector2 mouse) => MouseDown(viewport, mouse);

    public ValueTask OnMove(Viewport viewport, System.Numerics.Vector2 mouse) => MouseMove(viewport, mouse);

    public Task ReloadMeasurement(IList<Measurement> measurements, R2SScene scene) => LoadMeasurements(measurements);

    public IMeasurement GetMeasurementFromModel(WELSAVEL.R2S.Core.DataTransfer.Ids.MeasurementId measurementId) =>
        Measurements.FirstOrDefault(m => m.MeasurementId == measurementId);

    /// <summary>
    /// Removes the measurements only projected on the image (not placed in the world).
    /// </summary>
    public async Task ClearProjected()
    {
        // ToList takes a copy because items are removed from Measurements inside the loop.
        foreach (var measurement in Measurements.Where(m => m.IsProjection).ToList())
        {
            measurement.IsDeleted = true;
            // Drawables are cleared from both scenes, since a measurement may be drawn in either.
            await measurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
            await measurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);
            Measurements.Remove(measurement);
        }

        Viewer.RequestRedraw();
    }
}
