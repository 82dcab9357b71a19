/*
 * Public entry points through which measurement tools move, recolour, redraw and create the
 * drawables, mostly by forwarding to their async methods. Markers keep three views of a position:
 * the world position, the position they are drawn at, and the pan and tilt taken from a spherical
 * coordinate. Colour changes are only stored; nothing is redrawn until Redraw is called.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLabelDrawable
{
    /// <summary>
    /// Swaps the arguments into SetPositionAsync's order.
    /// </summary>
    public Task SetPosition(ThreeViewer viewer, Vector3D position) => SetPositionAsync(position, viewer);

    /// <summary>
    /// The simulation time is dropped; only the view reaches UpdateAsync.
    /// </summary>
    public Task Update(IView view, SimulationTime time) => UpdateAsync(view);
}

internal abstract partial class MeasurementLineDrawable
{
    /// <summary>
    /// Sets the next end of the line: the first call sets its start, the later ones its end.
    /// </summary>
    public ValueTask SetPosition(Vector3D position) => SetPreviousPosition(position);
}

internal sealed partial class MeasurementLine2DDrawable
{
    public const double defaultOpacity = 1;

    /// <summary>
    /// Creation is async, so a drawable is obtained by awaiting Create instead of calling the
    /// constructor.
    /// </summary>
    public static Task<MeasurementLine2DDrawable> Create(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer) =>
        CreateAsync(measurementLine, viewer, three, scene, layer);
}

internal sealed partial class MeasurementLine3DDrawable
{
    public static Task<MeasurementLine3DDrawable> Create(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer) =>
        CreateAsync(measurementLine, viewer, three, scene, layer);
}

internal abstract partial class MeasurementLineMarkerDrawable
{
    /// <summary>
    /// Only displayPosition moves the drawn parts; both the marker and its number follow it, and
    /// the ?. skips any part that is still null.
    /// </summary>
    public void SetPosition(Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate)
    {
        Position = position;
        DisplayPosition = displayPosition;
        // Pan becomes X and tilt Y; the coordinate's radius is not kept.
        PanAndTilt = new Vector2D(coordinate.Pan, coordinate.Tilt);

        markupLineMarker?.SetPosition(displayPosition);
        markerNumberDrawable?.SetPosition(displayPosition);
    }

    /// <summary>
    /// Only stores the values; call Redraw for them to take effect on screen.
    /// </summary>
    public void UpdateColour(double opacity, int colour)
    {
        this.opacity = opacity;
        this.colour = colour;
    }

    /// <summary>
    /// Fades the marker's number, e.g. while the other end of the line is being placed.
    /// </summary>
    public void ToggleMarkerFading(bool isFaded) => this.isFaded = isFaded;

    /// <summary>
    /// Redraw and the interface update both end in UpdateAsync.
    /// </summary>
    public Task Redraw() => UpdateAsync();
}

internal sealed partial class MeasurementLineMarker2DDrawable
{
    public static Task<MeasurementLineMarker2DDrawable> Create(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber) =>
        CreateAsync(measurementLine, viewer, three, scene, layer, markerNumber);
}

internal sealed partial class MeasurementLineMarker3DDrawable
{
    public static Task<MeasurementLineMarker3DDrawable> Create(MeasurementLine measurementLine, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, int markerNumber) =>
        CreateAsync(measurementLine, viewer, three, scene, layer, markerNumber);
}

internal abstract partial class MeasurementPointMarkerDrawable
{
    public int Colour => (int)colour;

    public double Opacity => opacity;

    /// <summary>
    /// Unlike the line marker's SetPosition, this also replaces the viewer; only markupPointMarker
    /// is moved to displayPosition.
    /// </summary>
    public void SetPosition(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate)
    {
        Viewer = viewer;
        Position = position;
        DisplayPosition = displayPosition;
        PanAndTilt = new Vector2D(coordinate.Pan, coordinate.Tilt);

        markupPointMarker?.SetPosition(displayPosition);
    }

    /// <summary>
    /// As for line markers, the values are stored and nothing is redrawn until Redraw.
    /// </summary>
    public void UpdateColour(double opacity, int colour)
    {
        this.opacity = opacity;
        this.colour = colour;
    }

    public Task Redraw() => UpdateAsync();
}
