using WELSAVEL.R2S.Core.DataTransfer.Ids;
using ThreeCS;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    /// <summary>
    /// An measurement of Areas.  Usually consists of 2+ lines.
    /// <para/>
    /// Visually: This will add line drawables to the scene when:
    /// - added via Add
    /// - the measurement type is set
    /// - points are added (<see cref="AddPoint(ThreeViewer, Vector3D, Vector3D, SphericalCoordinate, ThreeCS.Scene)"/>
    /// </summary>
    public partial class MeasurementArea : IMeasurement, IPointerInteractive, IDisposable
    {
        /// <summary>
        /// Serialises CalculateAndDrawArea, which async void handlers and mouse-over updates can
        /// start at the same time; otherwise two drawables could be made and only one removed.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);
        private readonly MeasurementService measurementService;
        private readonly ThreeViewer viewer;
        /// <summary>
        /// Its first point is the corner a closing point snaps to.
        /// </summary>
        private MeasurementLine firstMeasurement;
        private MeasurementLine latestMeasurement;
        /// <summary>
        /// Set by MarkAsComplete when a point snaps to the first corner; IsComplete also needs
        /// every line's own flag.
        /// </summary>
        public bool PrimaryMeasurementPointsComplete { get; set; }
        private bool isPlanMeasurement = false;
        private bool isSelected;
        private bool isDeleted;
        private bool isMouseOver = false;
        /// <summary>
        /// Enters minus exits, never below 0; see UpdateMouseOver.
        /// </summary>
        private int isMouseOverCount = 0;

        private MeasurementArea2DDrawable drawable;

        /// <summary>
        /// Generated on recalculations
        /// </summary>
        internal MeasurementArea2DDrawable Drawable { get => drawable; set => drawable = value; }

        private MeasurementAreaLabel2DDrawable label;

        /// <summary>
        /// Generated on recalculations
        /// </summary>
        internal MeasurementAreaLabel2DDrawable Label { get => label; set => label = value; }

        private MeasurementLineMarker2DDrawable firstPositionHighlightMarker;

        /// <summary>
        /// Generated when the Lines enter completion and loop around to the first position.
        /// </summary>
        internal MeasurementLineMarker2DDrawable FirstPositionHighlightMarker { get => firstPositionHighlightMarker; set => firstPositionHighlightMarker = value; }

        /// <summary>
        /// The lines that make up this measurement.
        /// </summary>
        public IList<MeasurementLine> Lines { get; private set; }

        /// <summary>
        /// The constructor replaces this default with the id it is given.
        /// </summary>
        public IId Id { get; } = new BasicId(Guid.NewGuid());
        public virtual double Area { get; private set; } = 0;

        public bool IsMultiPointMeasurement => true;
        public int HighlightColour { get; } = MeasurementDrawingAttributes.HighlightedColour;
        public int CurrentColour { get; } = MeasurementDrawingAttributes.CurrentColour;
        public double CurrentOpacity { get; } = MeasurementLine2DDrawable.defaultOpacity;
        public bool IsComplete => this.PrimaryMeasurementPointsComplete && this.Lines.All(i => i.PrimaryMeasurementPointsComplete);
        public int CompletedLineCount => this.Lines.Count(i => i.IsComplete);

        public bool IsProjection { get; set; } = false;

        public bool HasErrors { get; set; }
        public string ErrorMessage { get; set; }
        public int IsMouseOverCount { get => isMouseOverCount; set => isMouseOverCount = value; }
        public bool IsMouseOver { get => isMouseOver; set => isMouseOver = value; }

        /// <summary>
        /// Set's the drawables for all the lines in this measurement
        /// Used to identify that this area is selected (or not);
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            // Passes the value to every line, including lines added later through
            // CreateNewMeasurement.
            set
            {
                isSelected = value;
                foreach (var line in Lines)
                {
                    line.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Set's the drawables for all the lines in this measurement
        /// Used to identify that this area is deleted (or not);
        /// </summary>
        public bool IsDeleted
        {
            get => isDeleted;
            set
            {
                this.isDeleted = value;
                foreach (var line in Lines)
                {
                    line.IsDeleted = value;
                }
            }
        }

        public bool IsPlanMeasurement { get => isPlanMeasurement; set => isPlanMeasurement = value; }

        public Layer Layer => Layer.OverlayMeasurements2Dworld;


        ~MeasurementArea()
        {
            this.Dispose();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Marks each line deleted and unhooks it, so lines no longer call back into this area.
            foreach (var line in this.Lines)
            {
                line.IsDeleted = true;
                line.LineChanged -= this.Measurement_LineChanged;
                line.SplitLineEvent -= this.Measurement_SplitLineEvent;
                line.DeleteLineEvent -= this.Measurement_DeleteLineEvent;
            }

            // Members that read Lines cannot be used after this.
            this.Lines = null;
        }

        /// <summary>
        /// Adds a position to the existing measurement, or creates one if not existing.
        /// <para/>
        /// Essentially - this function takes a defined 3d position (we double clicked on something in the scene) and adds to the measurement line.
        /// <para/>
        /// The function will add more lines to the collection if necessary, and will draw the results accordingly and calculate area.
        /// <para/>
        /// This is also the entry point for new area measurements (<see cref="Measurement3DService.AddArea"/>).  This essentially allows the user to hold the mouse down and 
        /// drag multiple times, adding measurement lines to the collection on the fly.
        /// </summary>
        /// <param name="viewer"></param>
        /// <param name="position">The real world 3d position</param>
        /// <param name="displayPosition">Position relative to the camera.  This is the position that is displayed in the scene - but essentially the "location" of the text in relation to the camera position.</param>
        /// <param name="coordinate">Spherical position in relation to the aggregate of all points (the world coordinates)</param>
        /// <param name="scene"></param>
        /// <returns></returns>
        public async ValueTask AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate, ThreeCS.Scene scene)
        {
            //If this is the first set of points, create a measurement line to hold them
            if (this.firstMeasurement == null)
            {
                // The first point of an area creates the first line to hold it.
                MeasurementLine created = this.CreateNewMeasurement();

                this.firstMeasurement = created;
            }
            //Finish the measurement if we're closeish to the first item
            else if (CanCompleteMeasurement())
            {
                // The snap distance grows with the number of lines; see GetFirstPointProximity.
                if (Vector3D.Distance(position, this.firstMeasurement.LowerMeasurementPoint1!.Value) <= GetFirstPointProximity())
                {
                    // An exact copy of the first corner, because LineChanged and DeleteLine find
                    // shared corners by equality.
                    position = this.firstMeasurement.LowerMeasurementPoint1!.Value;
                    displayPosition = this.firstMeasurement.LowerMarker1.DisplayPosition;

                    // Completes before adding the point, so the check below sees the area closed
                    // and does not start another line.
                    await MarkAsComplete(scene);
                }
            }

            await this.latestMeasurement!.AddPoint(viewer, position, displayPosition, coordinate, scene);

            //If we're complete - start a new line
            if (this.PrimaryMeasurementPointsComplete == false && this.latestMeasurement.PrimaryMeasurementPointsComplete == true)
            {
                // When the current line gets both points and the area is still open, a new line
                // starts at the same point, so neighbouring lines share a corner.
                await this.CreateNewMeasurement().AddPoint(viewer, position, displayPosition, coordinate, scene);
            }
        }



        /// <summary>
        /// Recalculates the area, then replaces the old drawable and label with new ones so the
        /// scene never holds two.
        /// </summary>
        private async Task CalculateAndDrawArea(ThreeViewer viewer, ThreeCS.Scene scene)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                this.CalculateArea();

                if (this.Drawable != null)
                {
                    await viewer.Scene.Remove(this.Drawable, scene);
                }

                // Made after CalculateArea because it is built from this measurement's current
                // state.
                this.Drawable = await MeasurementArea2DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, Layer.OverlayMeasurements2Dworld, this.IsProjection);
                await this.Drawable.SetPosition();


                //draw area label
                if (this.Label != null)
                {
                    await viewer.Scene.Remove(this.Label, scene);
                }

                this.Label = await MeasurementAreaLabel2DDrawable.FromMeasurementAreaAsync(this, viewer, Layer.OverlayMeasurements2Dworld, 0.14);

                var midPoint = this.CalculateMidpoint();

                await this.Label.SetPosition(viewer, midPoint);

                await viewer.Scene.Add(this.Drawable, scene);
            }
            finally
            {
                // Released in finally so a failing draw does not block every later call.
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Determines if the measurement can be completed. i.e - if the proximity between the first must be power than the number of measurements.
        /// </summary>
        /// <returns></returns>
        private bool CanCompleteMeasurement()
        {
            // Closing needs a started current line and more than two lines. After corners A, B and
            // C there are lines AB, BC and one starting at C, so the next point near A closes a
            // triangle.
            if (this.latestMeasurement.LowerMeasurementPoint1.HasValue == false)
                return false;

            return this.firstMeasurement.LowerMeasurementPoint1.HasValue &&
                this.Lines.Count > 2;
        }

        #region UI Event Handlers

        private async void Measurement_LineChanged(object sender, Vector3D? originalPosition)
        {
            // Null means no corner moved, so nothing needs to follow.
            if (originalPosition == null)
                return;

            //We've changed a line's position (ourselves or user).  We need to keep the measurement connected.

            //Get the other line that contains the same vertice and change it as well.
            var line = (MeasurementLine)sender;

            // Lines chain end to start, so the neighbour holding the old corner is found by exact
            // equality with it.
            var otherLine = this.Lines.FirstOrDefault(i =>
                i != line
                && (i.LowerMeasurementPoint1 == originalPosition
                    || i.LowerMeasurementPoint2 == originalPosition));

            if (otherLine == null)
                return;

            if (otherLine.LowerMeasurementPoint1 == originalPosition)
            {
                // If the neighbour started at the old corner, that corner was this line's end, so
                // the neighbour now starts at this line's new end; otherwise it ends at this
                // line's new start.
                otherLine.UpdatePosition1(viewer.FlatImageViewer, line.LowerMeasurementPoint2!.Value);
            }
            else
            {
                otherLine.UpdatePosition2(viewer.FlatImageViewer, line.LowerMeasurementPoint1!.Value);
            }

            await otherLine.Redraw(this.viewer);

            await this.CalculateAndDrawArea(this.viewer, this.viewer.Scene.Overlay2DScene);
            this.measurementService.NotifyMeasurementChanged();
        }

        private async void Measurement_SplitLineEvent(object sender, Vector3D midPoint)
        {
            MeasurementLine lineToSplit = (MeasurementLine)sender;

            // Kept before the end moves, because the new line must end where the split line used
            // to end.
            var originalPosition2 = lineToSplit.LowerMeasurementPoint2!.Value;

            //Move start in original
            lineToSplit.UpdatePosition2(viewer.FlatImageViewer, midPoint);

            //Create new split in-between
            MeasurementLine splitLine = this.CreateNewMeasurement();
            splitLine.IsMouseOver = true;
            // The new line runs from the midpoint to the old end; CreateNewMeasurement appended
            // it, so it is moved below.
            await splitLine.AddPoint(viewer.FlatImageViewer, midPoint);

            //Move end to end of original
            await splitLine.AddPoint(viewer.FlatImageViewer, originalPosition2);

            //Move in collection to be inline with other lines
            var indexToInsert = this.Lines.IndexOf(lineToSplit);

            // Moves the new line next to the one it split so the corners stay in polygon order for
            // GetCorners; when the split line was last, the new line is already beside it.
            if (indexToInsert != -1 &&
                indexToInsert + 2 < this.Lines.Count)
            {
                this.Lines.Remove(splitLine);
                this.Lines.Insert(indexToInsert + 1, splitLine);
            }
        }

        private async void Measurement_DeleteLineEvent(object sender, Vector3D position)
        {
            // Three lines is the smallest closed area, so a corner of a triangle is never removed.
            if (this.Lines.Count <= 3)
                return;

            var connectedLines = this.Lines.Where(i => i.LowerMeasurementPoint1 == position || i.LowerMeasurementPoint2 == position).ToList();

            // Only a corner shared by exactly two lines can be removed.
            if (connectedLines.Count != 2)
                return;

            // previousLine ends at the corner and lineToRemove starts there; previousLine is
            // stretched to lineToRemove's end.
            var previousLine = connectedLines.FirstOrDefault(i => i.LowerMeasurementPoint2 == position);
            var lineToRemove = connectedLines.FirstOrDefault(i => i.LowerMeasurementPoint1 == position);

            if (previousLine == null || lineToRemove == null)
                return;

            //Join the previous line to the end of the line being removed
            previousLine.UpdatePosition2(this.viewer.FlatImageViewer, lineToRemove.LowerMeasurementPoint2!.Value);
            await previousLine.Redraw(this.viewer);

            lineToRemove.IsDeleted = true;
            await lineToRemove.ClearDrawables(this.viewer, this.viewer.Scene.Overlay2DScene);

            this.Lines.Remove(lineToRemove);
            lineToRemove.LineChanged -= this.Measurement_LineChanged;
            lineToRemove.SplitLineEvent -= this.Measurement_SplitLineEvent;
            lineToRemove.DeleteLineEvent -= this.Measurement_DeleteLineEvent;

            // The pointer was over the removed corner, so one enter is released.
            if (this.IsMouseOverCount > 0)
            {
                await this.UpdateMouseOver(false);
            }

            await this.CalculateAndDrawArea(this.viewer, this.viewer.Scene.Overlay2DScene);

            await this.viewer.OnWindowResize();
            this.viewer.RequestRedraw();
            this.measurementService.NotifyMeasurementChanged();
        }

        #endregion

        /// <summary>
        /// Removes the drawables for this measurement
        /// </summary>
        /// <param name="viewer"></param>
        /// <param name="scene"></param>
        /// <returns></returns>
        public async Task ClearDrawables(ThreeViewer viewer, Scene scene)
        {
            // Iterates a copy because awaiting lets handlers change Lines.
            foreach (var line in this.Lines.ToList())
            {
                line.IsDeleted = true;
                await line.ClearDrawables(viewer, scene);
                line.LineChanged -= this.Measurement_LineChanged;
                line.SplitLineEvent -= this.Measurement_SplitLineEvent;
                line.DeleteLineEvent -= this.Measurement_DeleteLineEvent;
            }

            if (this.drawable != null)
                await viewer.Scene.Remove(this.drawable, scene);

            if (this.label != null)
                await viewer.Scene.Remove(this.label, scene);

            if (this.firstPositionHighlightMarker != null)
                await viewer.Scene.Remove(this.firstPositionHighlightMarker, scene);

        }

        /// <summary>
        /// Marks this as complete
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        private async Task MarkAsComplete(Scene scene)
        {
            this.PrimaryMeasurementPointsComplete = true;
            if (this.firstPositionHighlightMarker != null)
                await viewer.Scene.Remove(this.firstPositionHighlightMarker, scene);
            foreach (var item in this.Lines)
            {
                await item.ClearDistanceDrawables(viewer, scene);
            }
        }


        /// <summary>
        /// Highlights the first measurement point (dot) if we're within X meters of closing - i.e, we're within enough distance that we can show a precise closing marker.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        private async Task HighlightFirstPointIfClose(Scene scene)
        {
            // The latest line has no second point yet, so there is nothing to measure.
            if (this.latestMeasurement.LowerLineDrawable.Point2! == null)
                return;

            var distance = Vector3D.Distance(this.latestMeasurement.LowerLineDrawable.Point2!.Value, this.firstMeasurement.LowerMeasurementPoint1!.Value);

            if (this.PrimaryMeasurementPointsComplete == false
                && distance <= GetFirstPointProximity())
            {

                //draw a point to highlight the first position 
                this.FirstPositionHighlightMarker = await MeasurementLineMarker2DDrawable.CreateAsync(this.latestMeasurement, this.viewer, this.viewer.Three, viewer.Scene, Layer.OverlayMeasurements2Dworld, 1, 1, MeasurementDrawingAttributes.HighlightedColour);
                this.FirstPositionHighlightMarker.SetPosition(this.firstMeasurement.LowerMarker1.Position, this.firstMeasurement.LowerMarker1.DisplayPosition, SphericalCoordinate.FromVector3D(this.firstMeasurement.LowerMarker1.Position));
                await this.FirstPositionHighlightMarker.SetScale();
                await this.FirstPositionHighlightMarker.AddToThreeScene(scene);
            }
        }

        public async ValueTask AddPointSerial(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, ThreeCS.Scene scene)
        {
            // A saved area needs at least three corners. The caller's lists each grow by one.
            if (savedPositions.Count < 3)
                throw new InvalidOperationException("Failed to load line measurement, expected at least 3 but got - " + savedPositions.Count);

            //We draw one final point to link up the ends of the shapes. 

            savedPositions.Add(savedPositions[0]);
            // Repeating the first corner makes the last point land exactly on it, which closes the
            // area: A, B, C become A, B, C, A and lines AB, BC, CA.
            savedDisplayPositions.Add(savedDisplayPositions[0]);

            for (int i = 0; i < savedPositions.Count; i++)
            {
                // The saved data holds no spherical coordinate, so one is made from the position.
                SphericalCoordinate dummySphericalPosition = SphericalCoordinate.FromVector3D(savedPositions[i]);

                await this.AddPoint(viewer, savedPositions[i], savedDisplayPositions[i], dummySphericalPosition, scene);

                await this.Redraw(viewer);
            }

            //Gen area once all complete
            await this.CalculateAndDrawArea(viewer, viewer.Scene.Overlay2DScene);
        }



        public async Task Redraw(IViewer viewer)
        {
            foreach (var line in this.Lines)
            {
                await line.Redraw(viewer);
            }

            if (this.Drawable != null)
            {
                await this.Drawable.Redraw();
            }

            if (this.label != null)
            {
                await label.Update(null, SimulationTime.Zero);
            }

            if (this.firstPositionHighlightMarker != null)
            {
                await this.firstPositionHighlightMarker.Redraw();
            }
        }

        /// <summary>
        /// Hides the label if it's a mouse over measurement
        /// </summary>
        /// <param name="isMouseOver"></param>
        /// <returns></returns>
        internal async Task UpdateMouseOver(bool isMouseOver)
        {
            //let's count the mouse ons.  Due to dragable elements..
            //we can get an extra mouseover firing on another item, but not mouse off.
            if (isMouseOver)
            {
                // An enter can fire on another element without a matching exit, so enters are
                // counted.
                IsMouseOverCount++;
            }
            else if (IsMouseOverCount > 0)
            {
                IsMouseOverCount--;
            }

            // An enter always applies; an exit applies only once every enter is matched.
            if (IsMouseOverCount == 0 || isMouseOver == true)
            {
                this.IsMouseOver = isMouseOver;

                foreach (var line in this.Lines)
                {
                    line.IsMouseOver = isMouseOver;

                    // Every line must already have both markers here.
                    line.LowerMarker1.UpdateColour(line.CurrentOpacity, line.CurrentColour);
                    line.LowerMarker2.UpdateColour(line.CurrentOpacity, line.CurrentColour);
                    await line.Redraw(this.viewer);
                }

                if (this.IsMouseOver == false)
                {
                    //Reset to default cursor on 0 anyway..
                    await this.viewer.SetCursor("default");
                }
            }

            // The area is redrawn on every enter and exit, even when the count stays above 0.
            await this.CalculateAndDrawArea(this.viewer, this.viewer.Scene.Overlay2DScene);

            this.measurementService.NotifyMeasurementChanged();
        }

        /// <summary>
        /// The 3d scene measurement lines MIGHT not be complete if they're widely different.
        /// </summary>
        /// <returns></returns>
        private int GetFirstPointProximity()
        {
            // At least 10; beyond 4 lines it grows by 2 per line: 3 lines give 10 and 6 lines give
            // 13, in the units of the positions.
            return Math.Max(1 + (this.Lines.Count * 2), 10);
        }

    }
}
