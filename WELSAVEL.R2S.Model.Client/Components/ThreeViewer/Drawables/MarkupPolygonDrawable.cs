/*
 * Draws a polygon markup in the 3D viewer and turns pointer and key events into edits of its
 * points. CreateMarkupObject builds the outline and, when closed, a fill. While the markup is
 * selected it also adds vertex spheres and midpoint markers. SetIdentifier tags each of these with
 * a subtype and an index. FindNearestMouseOverPoint sorts the cursor into vertex, midpoint, edge
 * or fill and stores the result in MouseOverPointType and MouseOverPointIndex. The drag handlers
 * read that state to move, insert or shift points, then notify MarkupPolygonChangedService and
 * redraw. midPointPositions is filled while drawing and read during hit testing, so hit tests use
 * the midpoints from the most recent selected redraw.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System.Numerics;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables
{
    public partial class MarkupPolygonDrawable : MarkupDrawableBase<MarkupPolygon>, IPointerInteractive, IUpdateable, IDisposable
    {
        /// <summary>
        /// These values are also the subtype ids written by SetIdentifier. The outline and fill
        /// pass the literals 1 and 2, which equal Line and Fill.
        /// </summary>
        public enum MarkupPolygonSubType { None = 0, Point = 4, Line = 1, Fill = 2, MidPoint = 5 }

        /// <summary>
        /// The constructor only stores its dependencies and does not build the scene object.
        /// CreateAsync awaits CreateMarkup after construction, so use it when a drawn instance is
        /// needed.
        /// </summary>
        public MarkupPolygonDrawable(
            ViewerMarkupEngine markupEngine,
            MarkupPolygonChangedService markupPolygonChangedService,
            MarkupPolygon markupPolygon)
            : base(markupEngine, markupPolygon)
        {
            this.markupPolygonChangedService = markupPolygonChangedService;
        }

        public static async Task<MarkupPolygonDrawable> CreateAsync(
            ViewerMarkupEngine markupEngine,
            MarkupPolygonChangedService markupPolygonChangedService,
            MarkupPolygon markupPolygon)
        {
            var instance = new MarkupPolygonDrawable(markupEngine, markupPolygonChangedService, markupPolygon);
            await instance.CreateMarkup();

            return instance;
        }

        /// <summary>
        /// With no points, the object passed in is returned unchanged and nothing is added to it.
        /// </summary>
        protected override async Task<Object3D> CreateMarkupObject(Object3D markupObject)
        {
            if (this.Markup.PolygonPoints.Count == 0)
            {
                return markupObject;
            }

            // Points are drawn in ascending Index order, not list order. A missing pan or tilt is
            // drawn as 0 here, while the hit-test code dereferences these values with `!.Value`.
            var points = this.Markup.PolygonPoints.OrderBy(x => x.Index).Select(x => new Vector2D(x.XOrPan ?? 0, x.YOrTilt ?? 0)).ToList();

            // Repeating the first point at the end closes the ring. The outline, the fill and the
            // final midpoint all rely on this trailing duplicate.
            if (IsClosed)
            {
                points.Add(points[0]);
            }

            var line = await CreateLine(points, LineColour, LineWidth, Markup.ZIndex);

            line.Layers.Set((int)Layer);
            await SetIdentifier(line, 1);
            await markupObject!.Add(line);

            if (IsClosed)
            {
                var fillMesh = await CreateFillMesh(true, this.FillColour, points, Markup.ZIndex ?? 0);
                if (fillMesh != null)
                {
                    fillMesh.Layers.Set((int)Layer);
                    await SetIdentifier(fillMesh, 2);
                    await markupObject!.Add(fillMesh);
                }
            }

            // Vertex and midpoint handles exist only while selected, so midPointPositions is
            // rebuilt only on selected redraws. Worked example for a closed triangle A,B,C with
            // points [A,B,C,A]: the loop visits A,B,C and adds midpoints A–B with index 1 and B–C
            // with index 2. The code after the loop adds C–A with index 3. midPointPositions ends
            // up as [AB, BC, CA].
            if (IsSelected == true)
            {
                var pointIndex = 0;
                Vector2D? previousPoint = null;
                Vector3D? previousPosition = null;
                this.midPointPositions.Clear();
                // Take(Count - 1) leaves out the last list entry, which for a closed shape is the
                // duplicated first point.
                foreach (var point in points.Take(points.Count - 1))
                {
                    var worldSpace = MarkupEngine.GetCoordsFromPanAndTilt(point, Markup.ZIndex ?? 0);

                    // The stored Index of the vertex at this sorted position, with null read as 0.
                    // Hover is compared against this stored Index, while the vertex identifier
                    // uses the loop position pointIndex.
                    var currentIndex = this.Markup.PolygonPoints.OrderBy(x => x.Index).Skip(pointIndex).Select(x => x.Index).First() ?? 0;

                    // Locked wins over hover. Otherwise a vertex is highlighted only when the
                    // hovered subtype is Point and the hovered index equals this vertex's stored
                    // Index.
                    var colour = (this.Markup.IsLocked, this.MouseOverPointType, this.MouseOverPointIndex) switch
                    {
                        (true, _, _) => LockedColour,
                        (false, MarkupPolygonSubType.Point, int intVal) when intVal == currentIndex => HighlightColour,
                        _ => MarkerColour
                    };

                    // The first vertex is given the fixed colour 0xff0000 whenever
                    // HighlightFirstPointForClose is set, and this overrides the locked and hover
                    // colours.
                    if (pointIndex == 0 && HighlightFirstPointForClose)
                    {
                        colour = 0xff0000;
                    }

                    var vertexMesh = await CreatePoint(worldSpace, colour);

                    vertexMesh.Layers.Set((int)Layer);
                    await SetIdentifier(vertexMesh, (int)MarkupPolygonSubType.Point, pointIndex);
                    await markupObject!.Add(vertexMesh);

                    if (previousPosition != null)
                    {
                        await DrawMidPointMarker(markupObject!, pointIndex, previousPosition, worldSpace);
                        // Edge i runs from vertex i to vertex i+1, matching the index
                        // FindNearestMouseOverPoint assigns. That is why the segment ending at
                        // pointIndex is highlighted when the hovered index is pointIndex - 1.
                        if (MouseOverPointType == MarkupPolygonSubType.Line && MouseOverPointIndex == pointIndex - 1)
                        {
                            await DrawHighlightLine(markupObject!, previousPoint, point);
                        }

                    }

                    previousPoint = point;
                    previousPosition = new Vector3D(worldSpace.X, worldSpace.Y, worldSpace.Z);
                    pointIndex++;
                }

                // highlight line
                if (previousPosition != null)
                {
                    // This draws the last segment, which runs from the final visited vertex to
                    // points.Last(). For a closed shape that is the first point again, so the edge
                    // index is pointIndex - 1 = vertex count - 1, matching the wrap-around edge in
                    // the hit test.
                    var lastPoint = points.Last();
                    var lastVector = MarkupEngine.GetCoordsFromPanAndTilt(lastPoint, Markup.ZIndex ?? 0);

                    await DrawMidPointMarker(markupObject!, pointIndex, previousPosition, lastVector);
                    if (MouseOverPointType == MarkupPolygonSubType.Line && MouseOverPointIndex == pointIndex - 1)
                    {
                        await DrawHighlightLine(markupObject!, previousPoint, lastPoint);
                    }

                }
            }

            return markupObject!;
        }

        /// <summary>
        /// Draws the hovered edge as a separate line in the highlight colour over the base outline.
        /// It uses subtype 1 (Line), like the main outline.
        /// </summary>
        private async Task DrawHighlightLine(Object3D parent, Vector2D? previousPoint, Vector2D point)
        {
            var line = await CreateLine(new List<Vector2D> { previousPoint!.Value, point }, HighlightColour, LineWidth, Markup.ZIndex);

            line.Layers.Set((int)Layer);
            await SetIdentifier(line, 1);
            await parent.Add(line);
        }

        /// <summary>
        /// The midpoint is recorded in midPointPositions even when ShouldDrawCurrentMidPoint hides
        /// it, so list positions stay aligned with segment order for hit testing. Example: previous
        /// (0,0,0) and position (2,4,0) give offset (2,4,0) and midpoint (1,2,0).
        /// </summary>
        private async Task DrawMidPointMarker(Object3D parent, int pointIndex, Vector3D? previousPosition, Vector3D position)
        {
            var offset = position - previousPosition!.Value;
            var midPoint = previousPosition.Value + new Vector3D(offset.X / 2, offset.Y / 2, offset.Z / 2);
            this.midPointPositions.Add(midPoint);

            if (ShouldDrawCurrentMidPoint(pointIndex))
            {
                // Locked overrides hover. Otherwise the marker is highlighted only when the
                // hovered subtype is MidPoint and the hovered index equals this segment's index.
                var colour = (this.Markup.IsLocked, this.MouseOverPointType == MarkupPolygonSubType.MidPoint && this.MouseOverPointIndex == pointIndex) switch
                {
                    (true, _) => LockedColour,
                    (false, true) => HighlightColour,
                    (false, false) => MidPointColour,
                };
                var vertexMesh = await CreatePoint(midPoint, colour);

                vertexMesh.Layers.Set((int)Layer);
                await SetIdentifier(vertexMesh, (int)MarkupPolygonSubType.MidPoint, pointIndex);
                await parent!.Add(vertexMesh);
            }

        }

        /// <summary>
        /// Builds a sphere of radius MarkerSize * ZoomScale with 24 by 12 segments at the given
        /// world position. Two of the material flags are switched depending on whether the engine
        /// is a FlatImageViewerMarkupEngine.
        /// </summary>
        private async Task<Mesh> CreatePoint(Vector3D point, int colour)
        {
            bool isFlatImageViewer = this.MarkupEngine is FlatImageViewerMarkupEngine;
            var material = await MeshBasicMaterial.CreateAsync(this.Three, colour, null, Blending.Normal, isFlatImageViewer, !isFlatImageViewer, 1);
            var geometry = await SphereGeometry.CreateAsync(this.Three, this.MarkupEngine.MarkerSize * this.ZoomScale, 24, 12);
            var vertexMesh = await Mesh.CreateAsync(this.Three, geometry, material);
            vertexMesh.SetPosition(point);

            return vertexMesh;
        }

        /// <summary>
        /// Sets the hover state by priority: vertex, then midpoint, then edge, then fill, with a
        /// matching cursor for each. It returns early with None when in create mode, when the
        /// markup is locked, or when the mouse world position is zero. In create mode it returns
        /// before setting any cursor.
        /// </summary>
        private async Task FindNearestMouseOverPoint(IViewer viewer)
        {
            this.MouseOverPointIndex = null;
            this.MouseOverPointType = MarkupPolygonSubType.None;

            if (this.MarkupEngine.IsInCreateMode)
            {
                return;
            }

            await viewer.SetCursor("default");

            if (this.Markup.IsLocked)
            {
                return;
            }

            // The vertex and midpoint checks use this fixed 0.03 world distance. The edge check
            // scales it by ZoomScale.
            var threshold = 0.03;
            var mouseWorldPosition = GetMouseWorldPosition();
            if (mouseWorldPosition == Vector3D.Zero)
            {
                return;
            }

            // Assumes every point has both coordinates, since `!.Value` throws on null. MinBy
            // returns null when no vertex is within the threshold.
            var closestPoint = this.Markup.PolygonPoints
                .Select(p => new { p.Index, Distance = mouseWorldPosition.DistanceTo(MarkupEngine.GetCoordsFromPanAndTilt(new Vector2D(p.XOrPan!.Value, p.YOrTilt!.Value), Markup.ZIndex ?? 0)) })
                .Where(p => p.Distance < threshold)
                .MinBy(p => p.Distance);

            if (closestPoint != null)
            {
                await viewer.SetCursor("grab");
                this.MouseOverPointIndex = closestPoint.Index;
                this.MouseOverPointType = MarkupPolygonSubType.Point;
                return;
            }

            // index++ inside Select numbers midpoints by list position 0,1,2…, and the +1 below
            // turns that into the segment index used when drawing. With [AB, BC, CA], hovering CA
            // gives MidPoint index 3.
            var index = 0;
            var closestMidPoint = this.midPointPositions
                .Select(p => new { Index = index++, Distance = mouseWorldPosition.DistanceTo(p) })
                .Where(p => p.Distance < threshold)
                .MinBy(p => p.Distance);

            if (closestMidPoint != null)
            {
                await viewer.SetCursor("grab");
                this.MouseOverPointIndex = closestMidPoint.Index + 1;
                this.MouseOverPointType = MarkupPolygonSubType.MidPoint;
                return;
            }

            // Edges are walked in list order, and nextIndex wraps the last point back to 0, so the
            // closing edge is always tested. The first edge within range wins, not the nearest
            // one.
            for (int i = 0; i < this.Markup.PolygonPoints.Count; i++)
            {
                var nextIndex = i == this.Markup.PolygonPoints.Count - 1 ? 0 : i + 1;
                var currentPoint = this.Markup.PolygonPoints[i];
                var nextPoint = this.Markup.PolygonPoints[nextIndex];
                var point1 = MarkupEngine.GetCoordsFromPanAndTilt(new Vector2D(currentPoint.XOrPan!.Value, currentPoint.YOrTilt!.Value), Markup.ZIndex ?? 0);
                var point2 = MarkupEngine.GetCoordsFromPanAndTilt(new Vector2D(nextPoint.XOrPan!.Value, nextPoint.YOrTilt!.Value), Markup.ZIndex ?? 0);

                if (IsPointNearLine(mouseWorldPosition, point1, point2, threshold * this.ZoomScale))
                {
                    // The resize cursor is chosen from the edge's slope in pan/tilt space rather
                    // than in world space.
                    await viewer.SetCursor(GetResizeCursor(currentPoint.XOrPan!.Value, currentPoint.YOrTilt!.Value, nextPoint.XOrPan!.Value, nextPoint.YOrTilt!.Value));
                    this.MouseOverPointIndex = i;
                    this.MouseOverPointType = MarkupPolygonSubType.Line;
                    return;
                }
            }

            // When nothing closer is hit, the pointer counts as over the fill, and a drag then
            // moves the whole polygon.
            await viewer.SetCursor("move");
            this.MouseOverPointIndex = 0;
            this.MouseOverPointType = MarkupPolygonSubType.Fill;
        }

        /// <summary>
        /// Refreshes hover state on press only while selected and not already dragging, so an
        /// active drag keeps its target.
        /// </summary>
        public async Task OnPointerDown(PointerInteractionEventArgs eventArgs)
        {
            if (!this.IsDraggingActive && this.IsSelected == true)
            {
                await FindNearestMouseOverPoint(MarkupEngine.Viewer);
                await Redraw();
            }
        }



        /// <summary>
        /// MidPoint is not listed because OnDragStart converts a midpoint hit into a new Point
        /// before dragging begins.
        /// </summary>
        public async Task OnDrag(PointerInteractionEventArgs eventArgs)
        {
            if (this.IsDraggingActive
                && (this.MouseOverPointType == MarkupPolygonSubType.Point || this.MouseOverPointType == MarkupPolygonSubType.Line || this.MouseOverPointType == MarkupPolygonSubType.Fill)
                && this.MouseOverPointIndex != null)
            {
                await HandleDrag();
            }
        }

        /// <summary>
        /// The press position is captured before the hit test. Line and fill drags measure their
        /// first delta from it, and a new midpoint vertex is placed there.
        /// </summary>
        public async Task OnDragStart(PointerInteractionEventArgs eventArgs)
        {
            if (this.IsSelected == true && this.Markup.IsLocked == false)
            {
                MouseDragPanTilt = GetMousePanTilt();
                await FindNearestMouseOverPoint(MarkupEngine.Viewer);

                if ((MouseOverPointType == MarkupPolygonSubType.Point ||
                    MouseOverPointType == MarkupPolygonSubType.MidPoint ||
                    MouseOverPointType == MarkupPolygonSubType.Line ||
                    MouseOverPointType == MarkupPolygonSubType.Fill) &&
                    MouseOverPointIndex != null
                    )
                {
                    // Worked example: a MidPoint hit with index 1 finds the point whose Index is 1
                    // (B in A,B,C) and inserts the new point before it, giving A,new,B,C. With
                    // index 3 no point matches, pointIndex ends at Count, and the point is
                    // appended after C.
                    if (this.MouseOverPointType == MarkupPolygonSubType.MidPoint)
                    {
                        // add new point
                        var pointIndex = 0;
                        for (pointIndex = 0; pointIndex < this.Markup.PolygonPoints.Count; pointIndex++)
                        {
                            if (this.Markup.PolygonPoints[pointIndex].Index == MouseOverPointIndex)
                            {
                                break;
                            }
                        }

                        this.Markup.PolygonPoints.Insert(pointIndex, new MarkupPolygonPoint(MarkupEngine.Viewer.Project.Context)
                        {
                            Index = MouseOverPointIndex!.Value,
                            MarkupPolygonPointId = null,
                            ParentPolygonId = Markup.MarkupPolygonId,
                            ResourceId = Guid.NewGuid(),
                            XOrPan = MouseDragPanTilt.X,
                            YOrTilt = MouseDragPanTilt.Y,
                        });

                        // Renumbering to list positions keeps Index equal to list order.
                        // FindNearestMouseOverPoint's edge loop and HandleDrag's wrap-around both
                        // depend on that.
                        for (pointIndex = 0; pointIndex < this.Markup.PolygonPoints.Count; pointIndex++)
                        {
                            this.Markup.PolygonPoints[pointIndex].Index = pointIndex;
                        }

                        // After insertion the drag continues as a Point drag on the new vertex.
                        // Its Index equals the old MouseOverPointIndex, which still points at it.
                        this.MouseOverPointType = MarkupPolygonSubType.Point;
                    }



                    this.IsDraggingActive = true;
                    await MarkupEngine.Viewer.SetCursor("grabbing");
                    eventArgs.IsHandled = true;

                    // The change is reported when the drag starts, using a one-second span, and
                    // HandleDrag reports again on every move.
                    this.markupPolygonChangedService.NotifyMarkupPolygonChanged(this.Markup, TimeSpan.FromSeconds(1));


                }

            }

        }

        /// <summary>
        /// The event is always marked handled, even in create mode, where nothing else happens.
        /// Outside edit mode the release is passed to the viewer as a markup click.
        /// </summary>
        public async Task OnDragEnd(PointerInteractionEventArgs eventArgs, IViewer viewer)
        {
            eventArgs.IsHandled = true;  
            if (!MarkupEngine.IsInCreateMode)
            {
                if (this.IsDraggingActive == true)
                {
                    this.IsDraggingActive = false;
                    await MarkupEngine.Viewer.SetCursor("default");
                }

                if (!this.MarkupEngine.IsInEditMode)
                {
                    await viewer.NotifyMarkupClick(this.Markup);
                }
            }

        }

        /// <summary>
        /// In edit mode only hover handles are refreshed. Outside edit mode the mouse-over count is
        /// raised, and the update is forced when a modal session owned by the annotation panel is
        /// active.
        /// </summary>
        public async Task OnPointerMove(PointerInteractionEventArgs eventArgs, IViewer viewer)
        {
            if (!this.MarkupEngine.IsInCreateMode)
            {
                
                if (this.MarkupEngine.IsInEditMode)
                {
                    if (this.IsSelected == true && !this.IsDraggingActive)
                    {
                        await FindNearestMouseOverPoint(MarkupEngine.Viewer);
                        await Redraw();
                    }
                }
                else
                {
                    await UpdateMouseOver(true, this.MarkupEngine.Viewer.ModalManager.IsModalModeEnabled
                      && MarkupEngine.Viewer.ModalManager.ModalOwners.Contains(ModalOwner.AnnotationPanel));

                    await viewer.OnMarkupMouseEnter(eventArgs);
                }
            }
            
        }

        /// <summary>
        /// Ignored during a drag so a fast pointer that leaves the shape does not drop the drag
        /// target. This path lowers the mouse-over count that OnPointerMove raised.
        /// </summary>
        public async Task OnPointerLeave(PointerInteractionEventArgs eventArgs, IViewer viewer)
        {
            if (!this.IsDraggingActive && !this.MarkupEngine.IsInCreateMode)
            {
                eventArgs.IsHandled = true;
                this.MouseOverPointIndex = null;
                this.MouseOverPointType = MarkupPolygonSubType.None;
                if (this.MarkupEngine.IsInEditMode)
                {
                    
                    if (this.IsSelected == true)
                    {
                        await this.MarkupEngine.Viewer.SetCursor("default");
                        await Redraw();
                    }
                }
                else
                {
                    await UpdateMouseOver(false, this.MarkupEngine.Viewer.ModalManager.IsModalModeEnabled
                      && MarkupEngine.Viewer.ModalManager.ModalOwners.Contains(ModalOwner.AnnotationPanel));
                    await viewer.OnMarkupMouseExit(eventArgs);
                }
            }
        }

        /// <summary>
        /// Repacks the spherical pan and tilt as a Vector2D and hands it to HandleMouseDown.
        /// </summary>
        public async Task OnPointerDown(PointerInteractionEventArgs eventArgs, WELSAVEL.R2S.Mathematics.SphericalCoordinate mouseDownSphericalCoordinate)
        {
            await HandleMouseDown(new Vector2D(mouseDownSphericalCoordinate.Pan, mouseDownSphericalCoordinate.Tilt), eventArgs);
        }

        /// <summary>
        /// Continues an active drag. Otherwise, while selected, it only refreshes hover state,
        /// matching OnPointerMove in edit mode.
        /// </summary>
        public async Task OnPointerDrag(PointerInteractionEventArgs eventArgs, Vector2D mouseDownSphericalCoordinate)
        {
            if (!this.MarkupEngine.IsInCreateMode)
            {
                if (this.IsDraggingActive
                    && (this.MouseOverPointType == MarkupPolygonSubType.Point || this.MouseOverPointType == MarkupPolygonSubType.Line || this.MouseOverPointType == MarkupPolygonSubType.Fill)
                    && this.MouseOverPointIndex != null)
                {
                    await HandleDrag();
                }
                else if (IsSelected == true)
                {
                    await FindNearestMouseOverPoint(MarkupEngine.Viewer);
                    await Redraw();
                }

                
            }
        }

        /// <summary>
        /// Passes the NDC position to HandleMouseDown. The world position argument is not used.
        /// </summary>
        public async Task OnPointerDrag(PointerInteractionEventArgs eventArgs, Vector2D mouseDownNdcPosition, Vector2D mouseDownWorldPosition)
        {
            await HandleMouseDown(new Vector2D(mouseDownNdcPosition.X, mouseDownNdcPosition.Y), eventArgs);
        }

        /// <summary>
        /// Re-runs the hit test first so the deletion targets the vertex under the cursor. Only a
        /// Point hit leads to a deletion.
        /// </summary>
        public async Task OnKeyDown(IKeyEvent eventArgs, IViewer viewer)
        {
            if(MarkupEngine.IsInEditMode && this.IsSelected == true && this.Markup.IsLocked == false)
            {
                await FindNearestMouseOverPoint(MarkupEngine.Viewer);
                if (this.MouseOverPointType == MarkupPolygonSubType.Point && this.MouseOverPointIndex != null)
                {
                    await this.DeleteCurrentPoint();
                }
            }
        }

        public async Task OnKeyPress(IKeyEvent eventArgs) { }

        public async Task OnKeyUp(IKeyEvent eventArgs) { }

        /// <summary>
        /// The semaphore serialises rebuilds so overlapping updates cannot interleave the remove,
        /// create and add steps.
        /// </summary>
        public async Task OnUpdate()
        {
            if (this.IsDisposed)
            {
                return;
            }

            await semaphoreSlim.WaitAsync();

            try 
            { 

                await MarkupEngine.Viewer.Scene.Remove(this, MarkupEngine.TargetScene);
                // Disposal is checked again after each await because it can happen while a step is
                // pending. An early return here leaves the object out of the scene, and finally
                // still releases the semaphore.
                if (this.IsDisposed)
                {
                    return;
                }

                await CreateMarkup();
                if (this.IsDisposed)
                {
                    return;
                }
                await MarkupEngine.Viewer.Scene.Add(this, MarkupEngine.TargetScene);
                MarkupEngine.Viewer.RequestRedraw();
            } 
            finally 
            { 
                semaphoreSlim.Release(); 
            }
        }

        /// <summary>
        /// Sets the raycaster threshold to 0.03, or 0.01 for a SphericalImageViewer, times
        /// ZoomScale, so thin outline and marker objects can be picked while selected.
        /// </summary>
        public async Task OnSelect()
        {
            this.IsHighlighted = false;
            this.IsSelected = true;
            double threshold = 0.03;
            if (this.MarkupEngine.Viewer.ActiveViewer is SphericalImageViewer)
            {
                threshold = 0.01;
            }
            await this.MarkupEngine.Viewer.R2SViewerInterop.SetThreshold(MarkupEngine.Viewer.Raycaster, threshold * this.ZoomScale);
            await Redraw();
        }

        public async Task OnUnselect()
        {
            this.IsSelected = false;
            // Setting the threshold back to 0 removes the extra pick tolerance added on selection.
            await this.MarkupEngine.Viewer.R2SViewerInterop.SetThreshold(MarkupEngine.Viewer.Raycaster, 0);
            await Redraw();
        }

        /// <summary>
        /// Redraws only when the zoom value changes, because marker radius and thresholds are
        /// multiplied by ZoomScale. Other camera changes are ignored.
        /// </summary>
        public async Task OnCameraChanged(Camera view)
        {
            if (this.lastZoom == view.Zoom)
            {
                return;
            }

            this.lastZoom = view.Zoom;
            await Redraw();
        }

        /// <summary>
        /// Keeps a counter instead of a flag so that overlapping enter and leave events pair up.
        /// Example: two enters and one leave leave the count at 1 and the markup still highlighted.
        /// A leave at 0 does not go negative. Without links the call does nothing unless forced.
        /// </summary>
        public async Task UpdateMouseOver(bool isMouseOver, bool force)
        {
            if (!this.HasLinks && !force)
            {
                return;
            }

            if (isMouseOver)
            {
                this.IsMouseOverCount++;
            }
            else if (this.IsMouseOverCount > 0)
            {
                this.IsMouseOverCount--;
            }

            this.IsHighlighted = this.IsMouseOverCount != 0;
            // Notifies with a 20 ms span, then waits 30 ms before redrawing.
            this.markupPolygonChangedService.NotifyMarkupPolygonChanged(this.Markup, TimeSpan.FromMilliseconds(20));
            await Task.Delay(30);
            await Redraw();
        }

        /// <summary>
        /// Attaches the identifier as a property named pointerInteractiveIdentifier on the Three
        /// object. A null index is stored as an empty string.
        /// </summary>
        private async Task SetIdentifier(Object3DBase reference, int? subType, int? index = null)
        {
            var select = new PointerInteractiveIdentifier(Id, Layer, nameof(MarkupPolygonDrawable), subType, index?.ToString() ?? string.Empty);

            await this.Three.SetAsync(reference, "pointerInteractiveIdentifier", select);
        }

        /// <summary>
        /// Uses only X and Y, so Z differences are ignored.
        /// </summary>
        private static double DistanceSquared(Vector3D line1, Vector3D line2)
        {
            double dx = line1.X - line2.X;
            double dy = line1.Y - line2.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Works in the XY plane only. It tests the perpendicular distance first, then checks that
        /// the projection lies within the segment. Example: line (0,0)–(2,0), point (1,0.01),
        /// threshold 0.03 gives a distance of about 0.01 and a projection of 2/4 = 0.5, so true.
        /// The point (3,0.01) gives a projection of 1.5, so false.
        /// </summary>
        public static bool IsPointNearLine(Vector3D point, Vector3D lineStart, Vector3D lineEnd, double threshold)
        {
            // Calculate the direction vector of the line
            double lineDx = lineEnd.X - lineStart.X;
            double lineDy = lineEnd.Y - lineStart.Y;
            double lineLengthSquared = lineDx * lineDx + lineDy * lineDy;

            // Handle the case where the line is actually a point (start == end)
            if (lineLengthSquared < 1e-10) // Use a small tolerance for floating-point comparison
            {
                return DistanceSquared(point, lineStart) <= threshold * threshold;
            }

            // Calculate the vector from the start of the line to the point
            double toPointDx = point.X - lineStart.X;
            double toPointDy = point.Y - lineStart.Y;
            double toPointLengthSquared = toPointDx * toPointDx + toPointDy * toPointDy;
            double toPointLength = Math.Sqrt(toPointLengthSquared);

            // Calculate the angle between the line and the vector to the point
            // Using dot product formula: a · b = |a| |b| cos(θ)
            // Where a = (lineDx, lineDy) and b = (toPointDx, toPointDy)
            double dotProduct = lineDx * toPointDx + lineDy * toPointDy;
            double lineLength = Math.Sqrt(lineLengthSquared);
            double angle = Math.Acos(dotProduct / (lineLength * toPointLength));

            // Calculate the perpendicular distance using the angle θ between the line and the vector to the point
            // The formula |v| × sin(θ) gives the perpendicular distance from the point to the line,
            // where |v| is the magnitude of vector PointStart and θ is the angle between the line Start→End and PointStart
            double perpendicularDistance = toPointLength * Math.Sin(angle);

            // Check if the distance is within the threshold
            // Using a small epsilon for floating-point comparison
            double epsilon = 1e-10;
            if (perpendicularDistance > threshold + epsilon)
            {
                return false;
            }

            // Check if the closest point on the line is within the segment
            double projection = (toPointDx * lineDx + toPointDy * lineDy) / lineLengthSquared;

            // The epsilon lets points exactly at either end of the segment count as inside it.
            return projection >= -epsilon && projection <= 1.0 + epsilon;
        }

        /// <summary>
        /// Chooses the cursor from the slope bands: below 0.5 gives ew-resize, above 2 gives
        /// ns-resize, and in between the sign picks the diagonal. Examples: slope 0.2 gives
        /// ew-resize, 3 gives ns-resize, 1 gives nwse-resize and -1 gives nesw-resize.
        /// </summary>
        private static string GetResizeCursor(double p1x, double p1y, double p2x, double p2y)
        {
            // Avoid division by zero for vertical lines
            if (p1x == p2x)
            {
                return "ew-resize";
            }

            double slope = (p2y - p1y) / (p2x - p1x);
            double abs_slope = Math.Abs(slope);

            if (abs_slope < 0.5)
            {
                return "ew-resize"; // Mainly horizontal line
            }
            else if (abs_slope > 2.0)
            {
                return "ns-resize"; // Mainly vertical line
            }
            else if (slope > 0)
            {
                return "nwse-resize"; // Positive diagonal line
            }
            else
            {
                return "nesw-resize"; // Negative diagonal line
            }
        }

        /// <summary>
        /// A Point drag sets the vertex to the absolute mouse pan/tilt. Line and Fill drags add the
        /// delta since the previous event. Example: MouseDragPanTilt (10,5) and the mouse at (12,4)
        /// add (2,-1), and a following move to (13,4) adds (1,0).
        /// </summary>
        private async Task HandleDrag()
        {
            Vector2D panTilt = GetMousePanTilt();

            if (MouseOverPointType == MarkupPolygonSubType.Point)
            {
                // SingleOrDefault throws if two points share the hovered Index. Keeping Index
                // unique is the job of the renumbering after inserts and deletes.
                var point = Markup.PolygonPoints
                    .SingleOrDefault(x => x.Index == MouseOverPointIndex);

                if (point != null)
                {
                    point.XOrPan = panTilt.X;
                    point.YOrTilt = panTilt.Y;
                }
                else
                {
                    // A missing target returns before MouseDragPanTilt is updated, and without
                    // notifying or redrawing.
                    return;
                }
            }
            else if (MouseOverPointType == MarkupPolygonSubType.Line)
            {
                Vector2D difference = panTilt - MouseDragPanTilt;

                // The second endpoint wraps to Index 0 for the last edge, which matches the
                // closing edge in FindNearestMouseOverPoint.
                var point1Index = MouseOverPointIndex == Markup.PolygonPoints.Count - 1 ? 0 : (MouseOverPointIndex + 1);

                var point1 = Markup.PolygonPoints.SingleOrDefault(x => x.Index == MouseOverPointIndex);
                var point2 = Markup.PolygonPoints.SingleOrDefault(x => x.Index == point1Index);
                if (point1 != null && point2 != null)
                {
                    // These are lifted operations on nullable doubles, so a point with a null
                    // coordinate keeps null.
                    point1.XOrPan += difference.X;
                    point1.YOrTilt += difference.Y;
                    point2.XOrPan += difference.X;
                    point2.YOrTilt += difference.Y;

                }
                else
                {
                    return;
                }
            }
            else if (MouseOverPointType == MarkupPolygonSubType.Fill)
            {
                Vector2D difference = panTilt - MouseDragPanTilt;

                foreach (var point in Markup.PolygonPoints)
                {
                    point.XOrPan += difference.X;
                    point.YOrTilt += difference.Y;
                }
            }

            // Storing the current position makes the next Line or Fill delta incremental rather
            // than cumulative.
            MouseDragPanTilt = panTilt;

            markupPolygonChangedService.NotifyMarkupPolygonChanged(Markup, TimeSpan.FromSeconds(1));

            await Redraw();
        }

        private async Task DeleteCurrentPoint()
        {
            // Deletes only when at least 4 points exist, so at least 3 remain. Single throws if no
            // point, or more than one, has the hovered Index.
            if (Markup.PolygonPoints.Count >= 4)
            {
                // The polygon must have no fewer than 3 points
                Markup.PolygonPoints.Remove(Markup.PolygonPoints.Single(x => x.Index == MouseOverPointIndex));

                // Renumbering closes the gap left by the removed point, so Index stays equal to
                // list position.
                for (int i = 0; i < Markup.PolygonPoints.Count; i++)
                {
                    Markup.PolygonPoints[i].Index = i;
                }

                await Redraw();

                markupPolygonChangedService.NotifyMarkupPolygonChanged(this.Markup, TimeSpan.FromSeconds(1));
            }
        }

        private async Task<Mesh> CreateFillMesh(bool close, uint? fillColour, List<Vector2D> points, int zIndex)
        {
            // The colour is the fill colour cast to int, or LineColour when it is null, plus
            // colourBrightness.
            var fillMaterial = await MeshBasicMaterial.CreateAsync(Three, ((int?)fillColour ?? LineColour) + this.colourBrightness, null, Blending.Normal, false, true, 0.6);
            var fillGeometry = await Geometry.CreateAsync(Three);

            // The capacity adds one slot when closing, but the caller's list already ends with the
            // duplicated first point.
            var vertices = new List<Vector3D>(points.Count + (close ? 1 : 0));
            var worldSpacePoints = points.Select(point => new { point.X, point.Y }).Select(c => MarkupEngine.GetCoordsFromPanAndTilt(new Vector2D(c.X, c.Y), zIndex));
            foreach (var worldSpace in worldSpacePoints)
            {
                vertices.Add(new Vector3D(worldSpace.X, worldSpace.Y, worldSpace.Z));
            }

            // When close is false the geometry is left without points and an empty mesh is
            // returned.
            if (close)
            {
                await fillGeometry.SetFromPoints(vertices.Select(x => new Vector3D(x.X, x.Y, x.Z)).ToList());
            }

            var fill = await Mesh.CreateAsync(Three, fillGeometry, fillMaterial);

            return fill;
        }
    }
}
