/*
 * Constructors for the measurement drawables: each stores the measurement, layer and viewer it
 * draws for, and the 2D and 3D subclasses differ mainly in which scene they draw into and how they
 * scale with zoom. 2D variants target the viewer's overlay scene and 3D variants its main
 * ThreeScene. Line widths are held steady on screen by GetZoomScale: the 2D form divides by zoom
 * alone, while the 3D form also multiplies by the camera's distance to the line's midpoint.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLabelDrawable
{
    protected MeasurementLabelDrawable(IMeasurement measurement, ThreeViewer viewer, Layer layer)
    {
        this.measurement = measurement;
        this.layer = layer;
        Viewer = viewer;
    }

    /// <summary>
    /// Forwards to InitializeAsync with scale and icon swapped into that method's parameter order;
    /// callers of Initialize pass text, scale, icon.
    /// </summary>
    public Task Initialize(string text, double scale, string icon) => InitializeAsync(text, icon, scale);
}

internal sealed partial class MeasurementPointLabel2DDrawable
{
    public MeasurementPointLabel2DDrawable(IMeasurement measurementPoint, ThreeViewer viewer, Layer layer)
        : base(measurementPoint, viewer, layer)
    {
    }
}

internal sealed partial class MeasurementPointLabel3DDrawable
{
    public MeasurementPointLabel3DDrawable(IMeasurement measurementPoint, ThreeViewer viewer, Layer layer)
        : base(measurementPoint, viewer, layer)
    {
    }
}

internal abstract partial class MeasurementLineDrawable
{
    /// <summary>
    /// The viewer is kept twice, in threeViewer and in Viewer, both assigned from the same
    /// parameter.
    /// </summary>
    protected MeasurementLineDrawable(MeasurementLine measurementLine, ThreeViewer viewer, global::ThreeCS.Three three, R2SScene scene, Layer layer)
    {
        this.measurementLine = measurementLine;
        this.layer = layer;
        this.three = three;
        this.scene = scene;
        threeViewer = viewer;
        Viewer = viewer;
    }

    /// <summary>
    /// Where a point of the line is drawn in the target scene.
    /// </summary>
    protected virtual Vector3D GetDrawPosition(Vector3D point) => point;

    /// <summary>
    /// The factor that keeps the line the same width on screen as the view zooms.
    /// </summary>
    protected abstract float GetZoomScale(bool isProjection);
}

internal sealed partial class MeasurementLine2DDrawable
{
    public MeasurementLine2DDrawable(MeasurementLine measurementLine, ThreeViewer viewer, global::ThreeCS.Three three, R2SScene scene, Layer layer)
        : base(measurementLine, viewer, three, scene, layer)
    {
        // Lines of this class are drawn into the viewer's 2D overlay scene, not the 3D scene.
        TargetScene = viewer.Three2DOverlayScene;
    }

    /// <summary>
    /// On the flat overlay only zoom changes apparent size, so the factor is its inverse: zoom 2
    /// gives 0.5, and a zoom of 0 gives infinity; isProjection is not used.
    /// </summary>
    protected override float GetZoomScale(bool isProjection) => (float)(1 / Viewer.View.Zoom);
}

internal sealed partial class MeasurementLine3DDrawable
{
    public MeasurementLine3DDrawable(MeasurementLine measurementLine, ThreeViewer viewer, global::ThreeCS.Three three, R2SScene scene, Layer layer)
        : base(measurementLine, viewer, three, scene, layer)
    {
        // Lines of this class are drawn into the viewer's main 3D scene.
        TargetScene = viewer.ThreeScene;
    }

    protected override float GetZoomScale(bool isProjection)
    {
        // An unset end counts as the zero vector through GetValueOrDefault, so a line with one end
        // set takes its midpoint halfway to the origin.
        var middle = (Point1.GetValueOrDefault() + Point2.GetValueOrDefault()) / 2;
        // The factor grows with camera distance so the line keeps its width on screen: ends
        // (0,0,0) and (4,0,0) give middle (2,0,0); a camera at (2,0,10) with zoom 2 gives 10 / 2 =
        // 5.
        return (float)(Vector3D.Distance(Viewer.View.Position, middle) / Viewer.View.Zoom);
    }
}

internal abstract partial class MeasurementLineMarkerDrawable
{
    /// <summary>
    /// Stores the line, the marker's number and its starting opacity and colour; UpdateColour can
    /// replace the last two later.
    /// </summary>
    protected MeasurementLineMarkerDrawable(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber,
        double opacity, int colour)
    {
        this.measurementLine = measurementLine;
        this.layer = layer;
        this.markerNumber = markerNumber;
        this.opacity = opacity;
        this.colour = colour;
        Viewer = viewer;
        Three = three;
        Scene = scene;
    }
}

internal sealed partial class MeasurementLineMarker2DDrawable
{
    /// <summary>
    /// Takes opacity and colour from the line's current values and passes them to the constructor
    /// below.
    /// </summary>
    public MeasurementLineMarker2DDrawable(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber)
        : this(measurementLine, viewer, three, scene, layer, markerNumber, measurementLine.CurrentOpacity, measurementLine.CurrentColour)
    {
    }

    /// <summary>
    /// Lets a caller start the marker with an opacity and colour other than the line's current
    /// ones.
    /// </summary>
    public MeasurementLineMarker2DDrawable(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber,
        double opacity, int colour)
        : base(measurementLine, viewer, three, scene, layer, markerNumber, opacity, colour)
    {
    }

    /// <summary>
    /// The 2D marker's line scene is the overlay scene.
    /// </summary>
    private Scene MeasurementLineScene => Viewer.Three2DOverlayScene;
}

internal sealed partial class MeasurementLineMarker3DDrawable
{
    /// <summary>
    /// Unlike the 2D marker, the 3D marker has no constructor taking its own opacity and colour; it
    /// always starts from the line's current values.
    /// </summary>
    public MeasurementLineMarker3DDrawable(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber)
        : base(measurementLine, viewer, three, scene, layer, markerNumber, measurementLine.CurrentOpacity, measurementLine.CurrentColour)
    {
    }

    /// <summary>
    /// The 3D marker's line scene is the main 3D scene.
    /// </summary>
    private Scene MeasurementLineScene => Viewer.ThreeScene;
}

internal abstract partial class MeasurementPointMarkerDrawable
{
    protected MeasurementPointMarkerDrawable(IMeasurement measurementPoint, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection, int markerNumber)
    {
        this.measurementPoint = measurementPoint;
        this.layer = layer;
        this.isProjection = isProjection;
        this.markerNumber = markerNumber;
        Viewer = viewer;
        Three = three;
        Scene = scene;
    }
}

internal sealed partial class MeasurementPointMarker2DDrawable
{
    /// <summary>
    /// Takes the same arguments as the base; the 2D and 3D point markers differ in GetZoomScale and
    /// GetRadius.
    /// </summary>
    public MeasurementPointMarker2DDrawable(IMeasurement measurementPoint, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection, int markerNumber)
        : base(measurementPoint, viewer, three, scene, layer, isProjection, markerNumber)
    {
    }
}

internal sealed partial class MeasurementPointMarker3DDrawable
{
    public MeasurementPointMarker3DDrawable(IMeasurement measurementPoint, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection, int markerNumber)
        : base(measurementPoint, viewer, three, scene, layer, isProjection, markerNumber)
    {
    }
}
