using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public interface IMeasurement
{
    /// <summary>
    /// Add a point to the measurement and work out what action is appropriate.
    /// This will update the state of the object with appropriate data to define the measurement.
    /// </summary>
    ValueTask AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate? coordinate, ThreeCS.Scene scene);

    /// <summary>
    /// Initialise the measurement from saved points (currently just distance measurement)
    /// </summary>
    ValueTask LoadSavedPoints(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, ThreeCS.Scene scene, bool isPointCloudBased);

    /// <summary>
    /// The points in order; State and AsDataTransferObject are built from this list, and each saved
    /// point's Index is its place in it.
    /// </summary>
    public List<Vector3D> GetPoints();

    public double? GetCalculatedMeasurement();

    public bool IsMultiPointMeasurement { get; }

    public bool IsProjection { get; set; }

    public bool IsSelected { get; set; }

    public bool IsDeleted { get; set; }

    public bool IsMouseOver { get; set; }

    public bool IsPlanMeasurement { get; set; }

    public bool PrimaryMeasurementPointsComplete { get; }

    /// <summary>
    /// IsEditing, IsInCreateMode and State all follow from this, so a change here moves a
    /// measurement between being placed and being edited.
    /// </summary>
    public bool IsComplete { get; }

    public bool HasErrors { get; set; }

    public string ErrorMessage { get; set; }

    /// <summary>
    /// An area places its label at this midpoint, and falls back to the first point when it has no
    /// finished line.
    /// </summary>
    public Vector3D CalculateMidpoint();
    public Vector3D GetFirstMeasurementPoint();

    public Task CalculateDistance(Asset asset, ThreeViewer viewer, ThreeCS.Scene scene, bool isPointCloudBased);

    public Task ClearDrawables(ThreeViewer viewer, ThreeCS.Scene scene);

    /// <summary>
    /// Redraw updates drawables already in the scene; UpdateLabelText defaults to doing nothing, so
    /// only measurements with labels need to override it.
    /// </summary>
    Task Redraw(IViewer viewer);

    /// <summary>
    /// Writes the measurement's labels again (a measurement without labels has nothing to do).
    /// </summary>
    Task UpdateLabelText(ThreeViewer viewer) => Task.CompletedTask;

    /// <summary>
    /// MeasurementId is non-null only when this id is a MeasurementId, so a measurement made with a
    /// BasicId has no stored id.
    /// </summary>
    IId? Id { get; }

    /// <summary>
    /// The kind of measurement.
    /// </summary>
    WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType MeasurementType { get; }

    /// <summary>
    /// The id of a measurement that is stored (or will be), the <see cref="Id"/> it was made with.
    /// </summary>
    MeasurementId? MeasurementId => Id is MeasurementId measurementId ? measurementId : null;

    int CurrentColour { get; }
    double CurrentOpacity { get; }

    /// <summary>
    /// Whether the measurement is selected for editing.
    /// </summary>
    bool IsEditing => IsSelected && IsComplete;

    /// <summary>
    /// Whether the measurement is still being placed.
    /// </summary>
    bool IsInCreateMode => !IsComplete && !IsDeleted;

    /// <summary>
    /// Where the measurement is in its making.
    /// </summary>
    MeasurementState State => IsComplete ? MeasurementState.Complete : GetPoints().Count > 0 ? MeasurementState.Placing : MeasurementState.None;

    /// <summary>
    /// The measurement as the model that is saved: its type and points.
    /// </summary>
    Measurement AsDataTransferObject() => new Measurement(null!)
    {
        MeasurementType = MeasurementType,
        MeasurementPoints = GetPoints().Select((point, index) => new WELSAVEL.R2S.Model.MeasurementPoint(null!) { Index = index, X = point.X, Y = point.Y, Z = point.Z }).ToList(),
    };
}
