/*
 * Keeps a list of area, line, point and tag-position measurements plus one measurement in
 * progress, and hands pointer input and point projection to a swappable measurement method.
 * ToggleMeasurementMethod picks that method through GetMeasurementMethod, and it has to run before
 * StartMeasurement, which calls into the method and creates the in-progress measurement. MouseDown
 * passes clicks to the method; when the method reports completion, CompleteMeasurement
 * recalculates and StopMeasurement restores cursor and rendering. LoadMeasurements rebuilds the
 * list from saved data under a semaphore. Every removal path sets IsDeleted, clears drawables from
 * the image and 2D overlay scenes, then drops the item from the list.
 */
using Codify.Common.Mapping;
using Codify.Common.Utility;

using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Modules.MeasurementEngine;

using Microsoft.AspNetCore.Components.Forms;

using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// Manages calculating distances between points.
/// </summary>
/// <seealso cref="IMeasurementEngine"/>
public partial class ViewerMeasurementEngine : IMeasurementEngine
{
    #region Fields

    /// <summary>
    /// Serializes LoadMeasurements so that two overlapping loads cannot interleave their Clear and
    /// rebuild steps on the shared Measurements list.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim;
    private readonly MeasurementService measurementService;

    /// <summary>
    /// The measurement being drawn, or the last tag position loaded. Set by StartMeasurement and
    /// CreateTagPositionDrawable, and reset to null by Clear, by a cancelled stop and by
    /// RemoveCurrentMeasurement.
    /// </summary>
    private IMeasurement currentMeasurement;
    /// <summary>
    /// Strategy that turns mouse input into points and display positions. It stays null until
    /// ToggleMeasurementMethod assigns it, and StartMeasurement dereferences it.
    /// </summary>
    private IMeasurementMethod measurementMethod;

    private SplitViewerUtility splitViewerUtility;

    /// <summary>
    /// Decremented before use as a fallback id when no measurement of the matching kind exists, so
    /// the ids it yields count downward: starting from zero, the first is -1, then -2.
    /// </summary>
    private int newMeasurementLineId;
    private int newMeasurementPointId;

    #endregion

    #region State

    private bool isInEditMode;

    /// <inheritdoc cref="IMeasurementEngine.Measurements" />
    public List<IMeasurement> Measurements { get; }

    public IMeasurement CurrentMeasurement => currentMeasurement;

    public IMeasurementMethod CurrentMeasurementMethod => measurementMethod;

    public bool IsAutopanEnabled { get; set; }

    /// <inheritdoc cref="IMeasurementEngine.AutopanZoomLevel" />
    public double AutopanZoomLevel { get; set; }

    /// <inheritdoc />
    public virtual bool LockPrimaryPerspectiveCamera { get; set; }

    /// <inheritdoc />
    public virtual bool LockSecondaryPerspectiveCamera { get; set; }

    /// <inheritdoc />
    public MeasurementType MeasurementType { get; set; }

    /// <inheritdoc cref="IMeasurementEngine.MeasurementChanged" />
    public event EventHandler<MeasurementChangedEventArgs> MeasurementChanged;

    #endregion

    /// <summary>
    /// Gets the viewer.
    /// </summary>
    /// <value>The viewer.</value>
    public ThreeViewer Viewer { get; }

    /// <inheritdoc cref="IMeasurementEngine.IsMeasuring" />
    public virtual bool IsMeasuring { get; set; }

    /// <inheritdoc />
    public bool IsInEditMode
    {
        get => isInEditMode;
        set => isInEditMode = value;
    }

    /// <inheritdoc />
    public bool IsInCreateMode { get; set; }

    /// <inheritdoc cref="IMeasurementEngine.CanPointMeasure" />
    public virtual bool CanPointMeasure => measurementMethod is not PointCloudAlignedMeasurementMethod;

    /// <summary>
    /// Starts or cancels the measurement.
    /// </summary>
    /// <param name="measurementType">Type of the measurement.</param>
    /// <param name="toEnable">if set to <c>true</c> [to enable].</param>
    /// <returns></returns>
    public async Task CancelMeasurement(MeasurementType measurementType, bool toEnable)
    {
        // Area measurements are gated by CanAreaMeasure and all other types by CanMeasure; if the
        // relevant flag is false the call does nothing.
        if ((measurementType != MeasurementType.Area && Viewer.CanMeasure) || (measurementType == MeasurementType.Area && Viewer.CanAreaMeasure))
        {
            // Disabling during a measurement passes didUserCancel true, so the unfinished
            // measurement is deleted rather than kept.
            if (!toEnable && IsMeasuring)
            {
                await Viewer.SetCursor("default");
                await StopMeasurement(true);
            }

            // Enabling while a measurement is already running is ignored, so no second measurement
            // is created.
            if (toEnable && !IsMeasuring)
            {
                if (measurementMethod is PlanMeasurementMethod ||
                    measurementMethod is PhotogrammetryMeasurementMethod)
                {
                    await Viewer.SetCursor("crosshair");
                }

                await StartMeasurement(measurementType);
            }
        }
    }

    /// <inheritdoc cref="IMeasurementEngine.Clear" />
    public async Task Clear()
    {
        // Delete all of the objects
        await StopMeasurement(true);

        // StopMeasurement(true) above has already discarded any unfinished measurement; each
        // remaining one is flagged deleted and its drawables are cleared before the list is
        // emptied.
        foreach (IMeasurement measurement in Measurements)
        {
            measurement.IsDeleted = true;

            await measurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
            await measurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);
        }

        Measurements.Clear();
        currentMeasurement = null;
    }

    /// <inheritdoc cref="IMeasurementEngine.CompleteMeasurement" />
    public async Task CompleteMeasurement()
    {
        // Freeze the measurement and recalculate the distance.
        if (currentMeasurement.IsMultiPointMeasurement)
        {
            // Only multi-point measurements are recalculated here. The last argument is true for
            // both point cloud methods and false for plan and photogrammetry.
            await currentMeasurement.CalculateDistance(Viewer.Asset, Viewer, GetScene(), measurementMethod is PointCloudMeasurementMethod || measurementMethod is PointCloudAlignedMeasurementMethod);
        }

        // Passing false keeps the measurement instead of deleting it, so currentMeasurement is
        // still set when the event below reads its midpoint.
        await StopMeasurement(false);

        MeasurementChanged?.Invoke(this, new (MeasurementChangedTrigger.MeasurementCompleted, currentMeasurement.CalculateMidpoint(), currentMeasurement));
    }

    /// <inheritdoc cref="IMeasurementEngine.RemoveCurrentMeasurement" />
    public async Task RemoveCurrentMeasurement()
    {
        // Does nothing when no measurement is current.
        if (currentMeasurement != null)
        {
            currentMeasurement.IsDeleted = true;

            await currentMeasurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
            await currentMeasurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);

            Measurements.Remove(currentMeasurement);
            currentMeasurement = null;
        }
    }

    /// <summary>
    /// Removes the given measurement and refreshes the labels of the remaining points.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public async Task RemoveMeasurement(IMeasurement measurement)
    {
        if (measurement != null)
        {
            measurement.IsDeleted = true;

            await measurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
            await measurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);

            Measurements.Remove(measurement);

            // Removing a point refreshes the label text of every point still present and not
            // deleted.
            if (measurement is MeasurementPoint)
            {
                foreach (var point in Measurements.OfType<MeasurementPoint>().Where(p => !p.IsDeleted))
                {
                    await point.UpdateLabelText(Viewer);
                }
            }
        }
    }

    /// <inheritdoc cref="IMeasurementEngine.RemoveAllMeasurements(string?)" />
    public async Task RemoveAllMeasurements(string? userToExclude)
    {
        // Keeps only plain points created by userToExclude. Lines, areas, tag positions, sub-drive
        // or figure-name points and other users' points are removed. For example, a plain point by
        // that user stays, while a line by the same user goes.
        var removeList = Measurements.Where(m => m is not MeasurementPoint p || p.IsSubDriveName || p.IsFigureName || p.CreatedByUser != userToExclude).ToList();

        foreach (IMeasurement measurement in removeList)
        {
            measurement.IsDeleted = true;

            await measurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
            await measurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);
        }

        // The removal runs on a snapshot list after the loop, so Measurements is not changed while
        // it is being enumerated.
        Measurements.RemoveAll(measurement => removeList.Contains(measurement));
    }

    /// <summary>
    /// This event is raised when the user clicks a mouse button and this measurement engine is active.
    /// </summary>
    /// <param name="viewport" />
    /// <param name="mouse" />
    public async ValueTask MouseDown(Viewport viewport, Vector2 mouse)
    {
        // If the user is not actively measuring then just exit
        if (IsMeasuring)
        {
            // OnMouseClick returns true once the click finishes the measurement. Otherwise an
            // attempted event is raised, and it carries a midpoint only when the measurement
            // already reports IsComplete.
            if (await measurementMethod.OnMouseClick(Viewer, viewport, mouse, currentMeasurement) == false)
            {
                // If the measurement wasn't completed then push the event to the blazor and exit out
                MeasurementChanged?.Invoke(this, new(MeasurementChangedTrigger.MeasurementCompletedAttempted, currentMeasurement.IsComplete ? currentMeasurement.CalculateMidpoint() : null, currentMeasurement));
            }
            else
            {
                await CompleteMeasurement();
            }
        }
    }

    /// <inheritdoc cref="IMeasurementEngine.MouseMove" />
    public async ValueTask MouseMove(Viewport viewport, Vector2 mouse)
    {
        // Moves are ignored when not measuring or when no measurement was created.
        if (IsMeasuring && currentMeasurement != null)
        {
            await measurementMethod.OnMouseMove(Viewer, viewport, currentMeasurement, mouse);
            measurementService?.NotifyMeasurementChanged();
        }
    }

    /// <inheritdoc cref="IMeasurementEngine.LoadMeasurements(List{Measurement})" />
    public async Task LoadMeasurements(IList<Measurement> measurements)
    {
        // Only one load runs at a time; a second caller waits here until the first releases the
        // semaphore.
        await semaphoreSlim.WaitAsync();

        try
        {
            // Clear also cancels any active measurement, so loading discards both existing and
            // unfinished measurements.
            await Clear();

            foreach (Measurement measurement in measurements)
            {
                // Each saved id must have a value, and LoadMeasurement rejects a null id and empty
                // point lists.
                await LoadMeasurement(measurement.MeasurementType,
                                  measurement.MeasurementPoints.Select(m => new Vector3D(m.X, m.Y, m.Z)).ToList(),
                                  measurement.MeasurementId.Value);
            }
        }
        finally
        {
            // Runs in finally so the semaphore is released and listeners are notified even when
            // one load throws.
            semaphoreSlim.Release();

            // We are expecting here at least all measurement have the proper drawables by now therefore we are calling a rerender
            // in service in case there are blazors component tiggering from service or other component
            measurementService.NotifyMeasurementChanged();
        }
    }

    /// <summary>
    /// Sets the cursor of the given viewport.
    /// </summary>
    /// <param name="viewer">The viewer.</param>
    /// <param name="viewport">The viewport.</param>
    public async Task SetViewportCursor(WELSAVEL.R2S.R2SViewer.Core.IViewer viewer, Viewport viewport)
    {
        // Does nothing while no split viewer utility is set.
        if (splitViewerUtility != null)
        {
            await splitViewerUtility.SetViewportCursor(viewer, viewport);
        }
    }

    /// <inheritdoc cref="IMeasurementEngine.StartMeasurement(MeasurementType)" />
    public async ValueTask StartMeasurement(MeasurementType measurementType)
    {
        Console.WriteLine("Start measurement");

        if (!IsMeasuring)
        {
            // Sub-asset index 1 is toggled away before measuring, matching
            // ToggleMeasurementMethod.
            if (Viewer.View.CurrentSubAssetIndex == 1)
            {
                await Viewer.ToggleSubAssetIndex();
            }

            // The flag is set first, so a second StartMeasurement call made while this one awaits
            // falls through the guard above.
            IsMeasuring = true;

            MeasurementType = measurementType;

            if (measurementMethod is PlanMeasurementMethod ||
                measurementMethod is PhotogrammetryMeasurementMethod)
            {
                await Viewer.SetCursor("crosshair");
            }

            // The measurement line layer is enabled on the primary perspective camera and its
            // matrices are refreshed before the method starts, so drawn lines are visible on that
            // camera.
            await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryPerspectiveCamera, Layer.MeasurementLine);
            await Viewer.Scene.PrimaryPerspectiveCamera.UpdateProjectionMatrix();
            await Viewer.Scene.PrimaryPerspectiveCamera.UpdateMatrixWorld(false);

            await measurementMethod.StartMeasurement(Viewer.View, Viewer.ViewportManager, Viewer.WindowInfo, Viewer.LayerManager, Viewer.PointCloudViewer, Viewer.PointCloudCrossHairManager, Viewer.AlignedPointCloudIds, Viewer.Scene);

            await Viewer.OnWindowResize();

            // Areas and lines draw ids from the line sequence (step 100), while points and tag
            // positions draw from the point sequence (step 1).
            switch (measurementType)
            {
                case MeasurementType.Area:
                    currentMeasurement = new MeasurementArea(GetNextMeasurementLineId(), measurementMethod is PlanMeasurementMethod, Viewer, measurementService);
                    break;

                case MeasurementType.Line:
                    currentMeasurement = new MeasurementLine(Viewer, measurementService, null, GetNextMeasurementLineId(), measurementMethod is PhotogrammetryMeasurementMethod, measurementMethod is PlanMeasurementMethod);
                    break;

                case MeasurementType.Point:
                    currentMeasurement = new MeasurementPoint(Viewer, measurementService, GetNextMeasurementPointId(), measurementMethod is PlanMeasurementMethod, measurementMethod is PhotogrammetryMeasurementMethod);
                    break;

                case MeasurementType.TagPosition:
                    currentMeasurement = new TagPositionPoint(GetNextMeasurementPointId(), measurementMethod is PlanMeasurementMethod, measurementMethod is PhotogrammetryMeasurementMethod);
                    break;
            }

            if (currentMeasurement != null)
            {
                Measurements.Add(currentMeasurement);
            }

            // The started event carries no midpoint or measurement.
            MeasurementChanged?.Invoke(this, new(MeasurementChangedTrigger.MeasurementStarted, null, null));
        }
    }

    /// <summary>
    /// Resumes measuring with the current measurement method.
    /// </summary>
    public async Task ResumeMeasurement()
    {
        // Only restores the flag and cursor; unlike StartMeasurement it neither creates a
        // measurement nor restarts the method.
        IsMeasuring = true;

        if (measurementMethod is PlanMeasurementMethod ||
            measurementMethod is PhotogrammetryMeasurementMethod)
        {
            await Viewer.SetCursor("crosshair");
        }
    }

    /// <summary>
    /// Clears all measurements and stops measuring.
    /// </summary>
    public async Task Reset()
    {
        // A render is requested before the awaited cleanup starts.
        Viewer.RequestBlazorRender();

        await Viewer.SetCursor("default");
        await Clear();

        if (IsMeasuring)
        {
            await StopMeasurement(false);
        }

        await Viewer.OnWindowResize();
    }

    /// <inheritdoc cref="IMeasurementEngine.StopMeasurement" />
    public async ValueTask StopMeasurement(bool didUserCancel)
    {
        // Does nothing when no measurement is active or no view exists, so repeated calls have no
        // effect.
        if (IsMeasuring && Viewer != null && Viewer.View != null)
        {
            // Cleared before any await, so input handlers that check IsMeasuring stop reacting
            // during teardown.
            IsMeasuring = false;

            await Viewer.SetCursor("default");

            if (measurementMethod != null)
            {
                await measurementMethod.StopMeasurement(Viewer.View, Viewer.ViewportManager, Viewer.LayerManager, Viewer.PointCloudCrossHairManager, Viewer.Scene, false);

                // Stopping the aligned point cloud method in orthographic view resets the render
                // state to Default.
                if (measurementMethod is PointCloudAlignedMeasurementMethod && Viewer.View.ViewMode == ViewMode.Orthographic)
                {
                    Viewer.RenderState = RenderState.Default;
                }

                // Photogrammetry redraws every measurement and unlocks both perspective cameras;
                // GetMeasurementMethod locks the primary camera when it selects this method.
                if (measurementMethod is PhotogrammetryMeasurementMethod)
                {
                    await UpdateMeasurementsOnViewportSplit(false);

                    LockPrimaryPerspectiveCamera = false;
                    LockSecondaryPerspectiveCamera = false;
                }
            }

            Viewer.RequestBlazorRender();

            // A cancelled stop deletes the unfinished measurement. A normal stop keeps it,
            // un-projects it and redraws it.
            if (currentMeasurement != null && didUserCancel)
            {
                currentMeasurement.IsDeleted = true;

                await currentMeasurement.ClearDrawables(Viewer, Viewer.Scene.ImageScene);
                await currentMeasurement.ClearDrawables(Viewer, Viewer.Scene.Overlay2DScene);

                Measurements.Remove(currentMeasurement);
                currentMeasurement = null;
            }
            else if (currentMeasurement != null)
            {
                // This will reproject the measurement into its orignal position because while measuring it projects it onto the floorplan grid
                if (CurrentMeasurement is MeasurementLine line && CurrentMeasurement.IsProjection)
                {
                    // The points are read while IsProjection is still true. After the flag is
                    // cleared they are written back as the line's two endpoints, so the line must
                    // hold at least two points.
                    var projectedPoints = CurrentMeasurement.GetPoints();

                    CurrentMeasurement.IsProjection = false;

                    line.UpdatePosition1(projectedPoints[0]);
                    line.UpdatePosition2(projectedPoints[1]);
                }

                // Cleared for every measurement kind, not only lines, before the final redraw.
                CurrentMeasurement.IsProjection = false;
                await CurrentMeasurement.Redraw(Viewer);
            }

            // The crosshair viewport is removed only when a crosshair manager exists.
            Viewer.PointCloudCrossHairManager?.RemovePointCloudCrossHairViewport(Viewer.ViewportManager);

            await Viewer.OnWindowResize();

            Viewer.RequestRedraw();

            // Raised last, after layout and redraw, with no midpoint or measurement.
            MeasurementChanged?.Invoke(this, new(MeasurementChangedTrigger.MeasurementStopped, null, null));
        }
    }

    /// <inheritdoc />
    public async Task UpdateMeasurementsOnViewportSplit(bool isSplit)
    {
        // Redraws each measurement in the list in order.
        foreach (var measurement in Measurements)
        {
            await measurement.Redraw(Viewer);
        }
    }

    /// <summary>
    /// Creates the tag position drawable.
    /// </summary>
    /// <param name="measurementId">The measurement identifier.</param>
    /// <param name="points">The points.</param>
    /// <returns></returns>
    private async Task CreateTagPositionDrawable(MeasurementId measurementId, IList<Vector3D> points)
    {
        // The stored points are kept as given, and display positions come from the current method.
        // Point cloud material is considered only for methods that are neither plan nor
        // photogrammetry. Unlike the other loaders, this one makes the tag position current and
        // raises a loaded event.
        var measurementTagPosition = new TagPositionPoint(measurementId, measurementMethod is PlanMeasurementMethod, measurementMethod is PhotogrammetryMeasurementMethod);
        var displayPoints = new List<Vector3D>();

        foreach (var point in points)
        {
            displayPoints.Add(measurementMethod.GetDisplayPosition(Viewer, point));
        }

        var isConsiderPointCloudMaterial = measurementMethod is not PlanMeasurementMethod and not PhotogrammetryMeasurementMethod;

        await measurementTagPosition.LoadSavedPoints(Viewer, points, displayPoints, GetScene(), isConsiderPointCloudMaterial);

        currentMeasurement = measurementTagPosition;

        Measurements.Add(measurementTagPosition);

        if (currentMeasurement != null)
        {
            MeasurementChanged?.Invoke(this, new(MeasurementChangedTrigger.MeasurementLoaded, currentMeasurement.CalculateMidpoint(), currentMeasurement));
        }
    }

    /// <summary>
    /// Builds a point from saved data, with the photogrammetry flag always false. It is added to
    /// the list before its points load, whereas line and area are added after. Point cloud material
    /// is considered for every method except plan.
    /// </summary>
    private async Task CreateMeasurementPointDrawable(MeasurementId measurementId, IList<Vector3D> points)
    {
        var measurementPoint = new MeasurementPoint(Viewer, measurementService, measurementId, measurementMethod is PlanMeasurementMethod, false);

        var displayPoints = new List<Vector3D>();

        foreach (var point in points)
        {
            displayPoints.Add(measurementMethod.GetDisplayPosition(Viewer, point));
        }

        var isConsiderPointCloudMaterial = measurementMethod is not PlanMeasurementMethod;

        Measurements.Add(measurementPoint);

        await measurementPoint.LoadSavedPoints(Viewer, points, displayPoints, GetScene(), isConsiderPointCloudMaterial);
    }

    /// <summary>
    /// Builds a line from saved data with the photogrammetry flag false. Point cloud material is
    /// considered for every method except plan, including photogrammetry.
    /// </summary>
    private async Task CreateMeasurementLineDrawable(MeasurementId measurementId, IList<Vector3D> points)
    {
        var measurementLine = new MeasurementLine(Viewer, measurementService, null, measurementId, false, measurementMethod is PlanMeasurementMethod);

        var displayPoints = new List<Vector3D>();

        foreach (var point in points)
        {
            displayPoints.Add(measurementMethod.GetDisplayPosition(Viewer, point));
        }

        var isConsiderPointCloudMaterial = measurementMethod is not PlanMeasurementMethod;

        await measurementLine.LoadSavedPoints(Viewer, points, displayPoints, GetScene(), isConsiderPointCloudMaterial);

        Measurements.Add(measurementLine);
    }

    /// <summary>
    /// Builds an area from saved data. As with tag positions, point cloud material is considered
    /// only when the method is neither plan nor photogrammetry.
    /// </summary>
    private async Task CreateMeasurementAreaDrawable(MeasurementId measurementId, IList<Vector3D> points)
    {
        var measurementArea = new MeasurementArea(measurementId, measurementMethod is PlanMeasurementMethod, Viewer, measurementService);
        var displayPoints = new List<Vector3D>();

        foreach (var point in points)
        {
            displayPoints.Add(measurementMethod.GetDisplayPosition(Viewer, point));
        }

        var isConsiderPointCloudMaterial = measurementMethod is not PlanMeasurementMethod and not PhotogrammetryMeasurementMethod;

        await measurementArea.LoadSavedPoints(Viewer, points, displayPoints, GetScene(), isConsiderPointCloudMaterial);

        Measurements.Add(measurementArea);
    }

    /// <summary>
    /// Loads a saved measurement and creates its drawables.
    /// </summary>
    /// <param name="type">The measurement type.</param>
    /// <param name="points">The points.</param>
    /// <param name="measurementId">The measurement identifier.</param>
    public async Task LoadMeasurement(MeasurementType type, IList<Vector3D> points, MeasurementId? measurementId)
    {
        // Both checks run before dispatch, so a bad id or empty points fail before anything is
        // created.
        Param.RequireNotNullOrEmpty(points, "points");
        Param.RequireNotNull(measurementId, "measurementId");

        // A type outside these four branches loads nothing.
        if (type == MeasurementType.TagPosition)
        {
            await CreateTagPositionDrawable(measurementId.Value, points);
        }
        else if (type == MeasurementType.Point)
        {
            await CreateMeasurementPointDrawable(measurementId.Value, points);
        }
        else if (type == MeasurementType.Line)
        {
            await CreateMeasurementLineDrawable(measurementId.Value, points);
        }
        else if (type == MeasurementType.Area)
        {
            await CreateMeasurementAreaDrawable(measurementId.Value, points);
        }
    }

    /// <summary>
    /// Adds an externally built measurement. Only a point measurement gets a fresh id and, where
    /// needed, a figure index; every other measurement is added unchanged apart from its label
    /// refresh.
    /// </summary>
    public async ValueTask AddMeasurement(MeasurementType measurementType, IMeasurement measurement)
    {
        if (measurementType == MeasurementType.Point && measurement is MeasurementPoint pt)
        {
            // Finds the point with the highest id. For example, with point ids 3 and 7 the new
            // point gets 8; with no points it gets 1.
            var index = (from p in Measurements
                         where p.MeasurementType == MeasurementType.Point
                         select p as MeasurementPoint into m
                         where m != null
                         orderby m.MeasurementId.Value.Value descending
                         select m).FirstOrDefault();

            pt.Id = new MeasurementId((index?.MeasurementId?.Value ?? 0) + 1);

            // A sub-drive or figure-name point without an index gets one more than the largest
            // index among such points, or 1 when none exist.
            if((pt.IsSubDriveName || pt.IsFigureName) && pt.FigureIndex == null)
            {
                index = (from p in Measurements
                             where p.MeasurementType == MeasurementType.Point
                             select p as MeasurementPoint into m
                             where m != null && (m.IsSubDriveName || m.IsFigureName)
                             orderby m.FigureIndex descending
                             select m).FirstOrDefault();

                pt.FigureIndex = (index?.FigureIndex ?? 0) + 1;
            }
        }

        // The label is refreshed before the measurement joins the list, so it has its id and
        // figure index first.
        await measurement.UpdateLabelText(Viewer);

        Measurements.Add(measurement);

        measurementService?.NotifyMeasurementChanged();
    }

    /// <summary>
    /// Gets the measurement method.
    /// </summary>
    /// <returns></returns>
    internal IMeasurementMethod GetMeasurementMethod()
    {
        // Outside create mode the choice is made in order: photogrammetry first, then plan, then
        // aligned point cloud. Choosing photogrammetry also locks the primary camera.
        if (!IsInCreateMode)
        {
            if (MeasurementConfiguration.UsePhotogramtry)
            {
                LockPrimaryPerspectiveCamera = true;
                return new PhotogrammetryMeasurementMethod();
            }

            if (MeasurementConfiguration.UsePlan)
            {
                return new PlanMeasurementMethod();
            }

            return new PointCloudAlignedMeasurementMethod();
        }
        else
        {
            // In create mode the call itself ends create mode, unlocks the secondary camera and
            // raises a completed event with no measurement, then falls back to aligned point
            // cloud.
            IsInCreateMode = false;
            LockSecondaryPerspectiveCamera = false;
            MeasurementChanged?.Invoke(this, new MeasurementChangedEventArgs(MeasurementChangedTrigger.MeasurementCompleted, null, null));
            return new PointCloudAlignedMeasurementMethod();
        }
    }

    /// <inheritdoc />
    public async Task ToggleMeasurementMethod()
    {
        // Check whether we are indeed switch to different subasset index as both method is running within the same index
        // therefore we need just to switch cursor at the very least.
        if (Viewer.View.CurrentSubAssetIndex == 1)
        {
            await Viewer.ToggleSubAssetIndex();
        }

        // Each toggle replaces the method with a new instance, which runs GetMeasurementMethod's
        // side effects.
        measurementMethod = GetMeasurementMethod();

        // Annotation, label, measurement line and camera layers are turned off on both primary
        // cameras; StartMeasurement re-enables only the measurement line layer on the perspective
        // camera.
        await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryOverlay2DCamera, Layer.Annotation, Layer.Label, Layer.MeasurementLine, Layer.Camera);

        await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryPerspectiveCamera, Layer.Annotation, Layer.Label, Layer.MeasurementLine, Layer.Camera);

        await Viewer.OnWindowResize();
    }

    private MeasurementId GetNextMeasurementLineId()
    {
        // Takes the highest area or line id and adds 100; for example, 250 yields 350. With no
        // lines or areas it falls back to the negative counter.
        var index = (from p in Measurements where p.MeasurementType == MeasurementType.Area || p.MeasurementType == MeasurementType.Line
                     orderby p.MeasurementId.Value.Value descending
                     select p).FirstOrDefault();

        if (index != null)
        {
            return new MeasurementId((index?.MeasurementId?.Value ?? 0) + 100);
        }

        return --newMeasurementLineId;
    }

    /// <summary>
    /// Takes the highest point or tag-position id and adds 1; for example, 7 yields 8. With none
    /// present it falls back to the negative counter.
    /// </summary>
    private MeasurementId GetNextMeasurementPointId()
    {
        var index = (from p in Measurements where p.MeasurementType == MeasurementType.Point || p.MeasurementType == MeasurementType.TagPosition
                     orderby p.MeasurementId.Value.Value descending
                     select p).FirstOrDefault();

        if (index != null)
        {
            return new MeasurementId((index?.MeasurementId?.Value ?? 0) + 1);
        }

        return --newMeasurementPointId;
    }
}
