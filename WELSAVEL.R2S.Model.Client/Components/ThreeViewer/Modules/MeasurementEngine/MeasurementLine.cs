namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Numerics;
	using System.Threading;
	using System.Threading.Tasks;
	using WELSAVEL.R2S.Core.DataTransfer;
	using WELSAVEL.R2S.Core.DataTransfer.Ids;
	using WELSAVEL.R2S.Mathematics;
	using WELSAVEL.R2S.Model.Assets;
	using WELSAVEL.R2S.Model.Client.Components.Measurements;
	using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;
	using WELSAVEL.R2S.R2SViewer.Core;
	using WELSAVEL.R2S.R2SViewer.Core.Drawables;
	using ThreeCS;

	/// <summary>
	/// A class representing a line measurement in 3D space.
	/// </summary>
	public partial class MeasurementLine : IMeasurement, IPhotogrammetryMeasurement, IPointerInteractive
	{
		/// <summary>
		/// One holder at a time: AddPoint, Redraw and RedrawLowerLine take this semaphore.
		/// SemaphoreSlim is not reentrant, so code that holds it must not call into another of
		/// them.
		/// </summary>
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
		private readonly ThreeViewer viewer;
		private readonly MeasurementService measurementService;

		/// <summary>
		/// A spherical mouse down sets dragStartMouseDownPosition and a plan mouse down sets
		/// dragStartMouseDownNdcPosition. Either one being non-null marks a drag in progress until
		/// OnMouseUp clears both.
		/// </summary>
		private Vector3D? dragStartMouseDownPosition;
		private Vector2? dragStartMouseDownNdcPosition;
		/// <summary>
		/// nearestPoint is the marker being hovered or dragged. selectedPoint is the marker picked
		/// at mouse down, which UpdateSelectedPosition moves.
		/// </summary>
		private NearestPoint nearestPoint;
		private NearestPoint selectedPoint;

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementLine"/> class.
		/// </summary>
		/// <param name="parentMeasurementArea">the parent measurement area.</param>
		public MeasurementLine(MeasurementArea parentMeasurementArea = null)
		{
			this.ParentMeasurementArea = parentMeasurementArea;
		}

		/// <summary>
		/// An event that is triggered when the line is changed.
		/// </summary>
		public event EventHandler<Vector3D?> LineChanged;

		/// <summary>
		/// An event that is triggered when this line is split.
		/// </summary>
		public event EventHandler<Vector3D> SplitLineEvent;

		/// <summary>
		/// An event that is triggered when this line is deleted.
		/// </summary>
		public event EventHandler<Vector3D> DeleteLineEvent;

		/// <summary>
		/// The different parts of this line that <see cref="NearestPoint"/> could be.
		/// </summary>
		private enum NearestPoint
		{
			/// <summary>
			/// Nothing is being selected.
			/// </summary>
			None,

			/// <summary>
			/// The first lower marker.
			/// </summary>
			LowerMarker1,

			/// <summary>
			/// The second lower marker.
			/// </summary>
			LowerMarker2,

			/// <summary>
			/// The middle marker.
			/// </summary>
			MiddleMarker,
		}

		/// <summary>
		/// Gets the parent measurement area for this line.
		/// </summary>
		public MeasurementArea ParentMeasurementArea { get; set; }

		/// <summary>
		/// Gets the first lower measurement point.
		/// </summary>
		internal Vector3D? LowerMeasurementPoint1 { get; private set; }

		/// <summary>
		/// Gets the second lower measurement point.
		/// </summary>
		internal Vector3D? LowerMeasurementPoint2 { get; private set; }

		/// <summary>
		/// Gets the first upper measurement point.
		/// </summary>
		internal Vector3D? UpperMeasurementPoint1 { get; private set; }

		/// <summary>
		/// Gets the second upper measurement point.
		/// </summary>
		internal Vector3D? UpperMeasurementPoint2 { get; private set; }

		/// <summary>
		/// Gets the pan and tilt for the first lower measurement point.
		/// </summary>
		internal Vector2D? LowerMeasurementPanAndTilt1 { get; private set; }

		/// <summary>
		/// Gets the pan and tilt for the second lower measurement point.
		/// </summary>
		internal Vector2D? LowerMeasurementPanAndTilt2 { get; private set; }

		/// <summary>
		/// Gets the pan and tilt for the first upper measurement point.
		/// </summary>
		internal Vector2D? UpperMeasurementPanAndTilt1 { get; private set; }

		/// <summary>
		/// Gets the pan and tilt for the second upper measurement point.
		/// </summary>
		internal Vector2D? UpperMeasurementPanAndTilt2 { get; private set; }

		/// <summary>
		/// Gets the first lower marker.
		/// </summary>
		internal MeasurementLineMarkerDrawable LowerMarker1 { get; private set; }

		/// <summary>
		/// Gets the second lower marker.
		/// </summary>
		internal MeasurementLineMarkerDrawable LowerMarker2 { get; private set; }

		/// <summary>
		/// Gets the first upper marker.
		/// </summary>
		internal MeasurementLineMarkerDrawable UpperMarker1 { get; private set; }

		/// <summary>
		/// Gets the second upper marker.
		/// </summary>
		internal MeasurementLineMarkerDrawable UpperMarker2 { get; private set; }

		/// <summary>
		/// Gets the drawable for between the two lower measurement points.
		/// </summary>
		internal MeasurementLineDrawable LowerLineDrawable { get; private set; }

		/// <summary>
		/// Gets the measurement line representing the line between marker two and three of this line measurement.
		/// </summary>
		internal MeasurementLineDrawable UpperLineDrawable { get; private set; }

		/// <summary>
		/// Gets the drawable for the lower measurement distance.
		/// </summary>
		internal MeasurementLabelDrawable LowerMeasurementDistanceDrawable { get; private set; }

		/// <summary>
		/// Gets the drawable for the upper measurement distance.
		/// </summary>
		internal MeasurementLabelDrawable UpperMeasurementDistanceDrawable { get; private set; }

		/// <summary>
		/// Gets the MidpointMarker.
		/// </summary>
		internal MeasurementLineMarkerDrawable MidPointMarker { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this line is the main line of a multiple point area.
		/// </summary>
		public bool IsMultiPointMeasurement => this.ParentMeasurementArea == null;

		/// <summary>
		/// Gets or sets a value indicating whether this line has been deleted.
		/// </summary>
		public bool IsDeleted { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this line is currently selected.
		/// </summary>
		public bool IsSelected { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this line is for plan measurements.
		/// </summary>
		public bool IsPlanMeasurement { get; set; }

		/// <summary>
		/// Gets a value indicating whether this line is complete.
		/// </summary>
		public bool IsComplete =>
			this.LowerMeasurementPoint1 != null &&
			this.LowerMeasurementPoint2 != null &&
			(this.ParentMeasurementArea == null || this.UpperMeasurementPoint1 != null && this.UpperMeasurementPoint2 != null);

		/// <summary>
		/// Gets a value indicating whether this line's primary measurement points have been resolved.
		/// </summary>
		public bool PrimaryMeasurementPointsComplete => this.LowerMeasurementPoint1 != null && this.LowerMeasurementPoint2 != null;

		/// <summary>
		/// Gets a value indicating whether this line's measurement points have been resolved.
		/// </summary>
		public bool MeasurementPointsComplete => this.LowerMeasurementPoint1 != null && this.LowerMeasurementPoint2 != null && this.UpperMeasurementPoint1 != null && this.UpperMeasurementPoint2 != null;

		/// <summary>
		/// Gets the distance of this <see cref="MeasurementLine"/>,
		/// this is calculated on the line measurement but the area measurement (such as cylinder) containing this will override it.
		/// </summary>
		public virtual double? Distance { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this measurement is based off a point cloud.
		/// </summary>
		public bool IsPointCloudBased { get; private set; }

		/// <inheritdoc />
		public IId Id { get; }

		/// <inheritdoc />
		public bool IsProjection { get; set; }

		/// <inheritdoc />
		public bool IsMouseOver { get; set; }

		/// <inheritdoc/>
		public int HighlightColour => this.CurrentColour + Color.FromArgb(0, 0, 0).ToArgb().GetHighlightDifference();

		/// <inheritdoc/>
		public int CurrentColour => this.IsComplete ? (int)Color.FromArgb(255, 0, 190, 245).ToArgb() : (int)Color.FromArgb(this.IsSelected ? 255 : 150, 202, 124, 247).ToArgb();

		/// <inheritdoc/>
		public int MidPointColour => Color.FromArgb(150, 202, 124, 247).ToArgb();

		/// <inheritdoc/>
		public double CurrentOpacity => this.IsProjection ? 0.5 : 1;

		/// <summary>
		/// Gets a value indicating whether this only the first lower measurement point is complete.
		/// </summary>
		public bool IsOnlyLowerMeasurementComplete => this.LowerMeasurementPoint1 != null && this.LowerMeasurementPoint2 == null;

		/// <summary>
		/// Gets a value indicating whether the upper measurement has been started (first point set).
		/// </summary>
		public bool HasUpperMeasurementStarted => this.UpperMeasurementPoint1 != null;

		/// <inheritdoc/>
		public bool HasErrors { get; set; } = false;

		/// <inheritdoc/>
		public string ErrorMessage { get; set; } = null;

		/// <inheritdoc/>
		public Layer Layer => Layer.Measurement;

		/// <summary>
		/// Adds the next point of this line, creating its marker and line drawables.
		/// </summary>
		/// <param name="viewer">The viewer to draw the line on.</param>
		/// <param name="position">The position of the point.</param>
		/// <param name="displayPosition">The position-on-the-canvas of the point (mostly used for flat/2d purposes, since all calculations are done in NDC going to a screen).</param>
		/// <param name="coordinate">The spherical coordinate of the point.</param>
		/// <param name="scene">Scene to put the measurement in.</param>
		/// <returns>A <see cref="ValueTask"/>.</returns>
		public async ValueTask AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate, Scene scene)
		{
			// Each call fills the next empty slot, in the order lower 1, lower 2, upper 1, upper
			// 2; a fifth call does nothing. The semaphore stops two calls from filling the same
			// slot.
			await this.semaphore.WaitAsync();

			try
			{
				if (this.LowerMarker1 == null)
				{
					this.LowerMarker1 = await this.CreateLineMarker(viewer, Layer.Measurement, 1);

					await viewer.Scene.Add(this.LowerMarker1, scene);
					// The stored point and pan/tilt are read back from the marker after
					// SetPosition, not taken from the arguments.
					this.LowerMarker1.SetPosition(position, displayPosition, coordinate);

					this.LowerMeasurementPoint1 = this.LowerMarker1.Position;
					this.LowerMeasurementPanAndTilt1 = this.LowerMarker1.PanAndTilt;

					if (this.IsPlanMeasurement)
					{
						this.LowerLineDrawable = await MeasurementLine2DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, Layer.Measurement);
					}
					else
					{
						this.LowerLineDrawable = await MeasurementLine3DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, Layer.Measurement);
					}

					// The line gets its first point now; the second point is given when lower 2 is
					// added.
					await this.LowerLineDrawable.SetPosition(position);
					await viewer.Scene.Add(this.LowerLineDrawable, scene);

					viewer.RequestRedraw();
				}
				else if (this.LowerMarker2 == null)
				{
					this.LowerMarker2 = await this.CreateLineMarker(viewer, Layer.Measurement, 2);
					await viewer.Scene.Add(this.LowerMarker2, scene);

					this.LowerMarker2.SetPosition(position, displayPosition, coordinate);
					this.LowerMeasurementPoint2 = this.LowerMarker2.Position;
					this.LowerMeasurementPanAndTilt2 = this.LowerMarker2.PanAndTilt;

					await this.LowerLineDrawable.SetPosition(position);

					// The lower line is locked once it has both points.
					this.LowerLineDrawable.IsLocked = true;
					// In a projection the second lower marker is faded until the first upper point
					// is added.
					if (this.IsProjection)
					{
						this.LowerMarker2.ToggleMarkerFading(true);
					}

					viewer.RequestRedraw();
				}
				else if (this.UpperMarker1 == null)
				{
					this.UpperMarker1 = await this.CreateLineMarker(viewer, Layer.AboveMeasurement, 1);
					await viewer.Scene.Add(this.UpperMarker1, scene);

					this.UpperMarker1.SetPosition(position, displayPosition, coordinate);
					this.UpperMeasurementPoint1 = this.UpperMarker1.Position;
					this.UpperMeasurementPanAndTilt1 = this.UpperMarker1.PanAndTilt;

					if (this.IsPlanMeasurement)
					{
						this.UpperLineDrawable = await MeasurementLine2DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, Layer.AboveMeasurement);
					}
					else
					{
						this.UpperLineDrawable = await MeasurementLine3DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, Layer.AboveMeasurement);
					}

					await this.UpperLineDrawable.SetPosition(position);
					viewer.RequestRedraw();

					await viewer.Scene.Add(this.UpperLineDrawable, scene);

					// In a projection, the first upper point is paired with the first lower point.
					// The distance comes from their tilts and the asset's height offset, which
					// must have a value. Both points are then set to where the two lines of sight
					// meet.
					if (this.IsProjection)
					{
						var distance = MeasurementHelper.GetDistanceToIntersectingPoint(this.LowerMeasurementPanAndTilt1.Value, this.UpperMeasurementPanAndTilt1.Value, viewer.Asset.HeightOffset.Value);
						// Without an asset view the reference angle is 0, so image pans are used
						// as world bearings.
						var angle = viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
						this.LowerMeasurementPoint1 = MeasurementHelper.GetIntersectingPoint(viewer.View.Position, this.LowerMeasurementPanAndTilt1.Value, angle, distance);
						this.UpperMeasurementPoint1 = this.LowerMeasurementPoint1;

						// The fading moves from the second lower marker to the first.
						this.LowerMarker1.ToggleMarkerFading(true);
						this.LowerMarker2.ToggleMarkerFading(false);
					}
				}
				else if (this.UpperMarker2 == null)
				{
					this.UpperMarker2 = await this.CreateLineMarker(viewer, Layer.AboveMeasurement, 2);
					await viewer.Scene.Add(this.UpperMarker2, scene);

					this.UpperMarker2.SetPosition(position, displayPosition, coordinate);
					viewer.RequestRedraw();

					this.UpperMeasurementPoint2 = this.UpperMarker2.Position;
					this.UpperMeasurementPanAndTilt2 = this.UpperMarker2.PanAndTilt;

					await this.UpperLineDrawable.SetPosition(position);

					this.UpperLineDrawable.IsLocked = true;
					if (this.IsProjection)
					{
						// Same as for the first pair, using the second lower and upper pan and
						// tilt.
						var distance = MeasurementHelper.GetDistanceToIntersectingPoint(this.LowerMeasurementPanAndTilt2.Value, this.UpperMeasurementPanAndTilt2.Value, viewer.Asset.HeightOffset.Value);
						var angle = viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
						this.LowerMeasurementPoint2 = MeasurementHelper.GetIntersectingPoint(viewer.View.Position, this.LowerMeasurementPanAndTilt2.Value, angle, distance);
						this.UpperMeasurementPoint2 = this.LowerMeasurementPoint2;
					}
				}
			}
			finally
			{
				this.semaphore.Release();
			}
		}

		/// <summary>
		/// Adds a point to this line measurement.
		/// </summary>
		/// <param name="flatImageViewer">the flat image viewer.</param>
		/// <param name="position">the position.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task Draw(FlatImageViewer flatImageViewer, Vector3D position)
		{
			var coordinate = SphericalCoordinate.FromVector3D(position);
			// When the plan cannot convert the position to NDC, the position itself is used for
			// display.
			var displayPosition = flatImageViewer.ConvertPlanXYZToNDC(position) ?? position;

			await this.AddPoint(flatImageViewer.Viewer, position, displayPosition, coordinate.Normalize(), flatImageViewer.Viewer.Scene.Overlay2DScene);
		}

		/// <summary>
		/// Loads the line measurement onto a drawable.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="scene">the scene.</param>
		/// <param name="isPointCloudBased">Is point cloud measurement.</param>
		/// <param name="savedPositions"> saved measurement points.</param>
		/// <param name="savedDisplayPositions">saved displaying measurement points.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		/// <exception cref="InvalidOperationException">Errors of not finding exactly 2 positions in message exception.</exception>
		public async ValueTask Load(
			ThreeViewer viewer,
			Scene scene,
			bool isPointCloudBased,
			IList<Vector3D> savedPositions,
			IList<Vector3D> savedDisplayPositions)
		{
			// Exactly two positions are accepted. savedDisplayPositions is read at indexes 0 and 1
			// without a check.
			if (savedPositions.Count != 2)
			{
				throw new InvalidOperationException("Failed to load line measurement, expected 2 but got - " + savedPositions.Count);
			}

			var lowerPosition1 = savedPositions[0];
			var displayPosition1 = savedDisplayPositions[0];
			var lowerPosition2 = savedPositions[1];
			var displayPosition2 = savedDisplayPositions[1];

			var coordinate = SphericalCoordinate.FromVector3D(lowerPosition1);
			var coordinate2 = SphericalCoordinate.FromVector3D(lowerPosition2);

			// AddPoint fills the next empty slot, so these become lower 1 and lower 2 only on a
			// line that has no points yet.
			await this.AddPoint(viewer, lowerPosition1, displayPosition1, coordinate.Normalize(), scene);
			await this.AddPoint(viewer, lowerPosition2, displayPosition2, coordinate2.Normalize(), scene);

			// The distance and its label are set before the markers and lines are redrawn.
			await this.CalculateDistance(viewer.Asset, viewer, scene, isPointCloudBased);
			await this.Redraw(viewer);
		}

		/// <summary>
		/// Ends the drag of a marker when the mouse is released.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="eventArgs">The arguments of the pointer event.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseUp(IViewer viewer, PointerInteractionEventArgs eventArgs)
		{
			// Only a complete line that has a drag in progress ends a drag here; otherwise the
			// event is left unhandled.
			if ((this.dragStartMouseDownNdcPosition != null || this.dragStartMouseDownPosition != null) && this.IsComplete)
			{
				eventArgs.IsHandled = true;
				// default is NearestPoint.None, so the next drag looks for its marker again.
				this.nearestPoint = default;
				this.dragStartMouseDownPosition = null;
				this.dragStartMouseDownNdcPosition = null;

				// The event args are passed as null, and OnExit does not read them.
				await this.OnExit(viewer, null);
			}
		}

		/// <summary>
		/// Changes the position of the mouse only when the mouse is moved over a saved measurement (not currently being drawn).
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseOver(IViewer viewer)
		{
			// Only lines that are finished and not deleted react to hover.
			if (this.IsDeleted || !this.IsComplete || (this.dragStartMouseDownNdcPosition != null && this.dragStartMouseDownPosition != null))
			{
				return;
			}

			if (this.ParentMeasurementArea != null)
			{
				await this.ParentMeasurementArea.UpdateMouseOver(true);
			}

			// The cast is read only on plans.
			var ndc = viewer as IPointSelectionViewer;

			this.nearestPoint =
				(this.IsPlanMeasurement ?
					this.FindNearestPoint(ndc.FlatImageViewer.MouseOverNdcXY) :
					this.FindNearestPointFromSphericalMouse());

			// The grab cursor shows only on a selected line. The middle marker can be grabbed only
			// on a line of an area, where dragging it splits the line.
			if (this.IsSelected && this.nearestPoint != NearestPoint.None && (this.nearestPoint != NearestPoint.MiddleMarker || this.ParentMeasurementArea != null))
			{
				await viewer.SetCursor("grab");
			}

			// Only a standalone line sets its own IsMouseOver; a line of an area reports the hover
			// to its parent instead.
			if (this.ParentMeasurementArea == null)
			{
				this.IsMouseOver = true;
				this.LowerMarker1.UpdateColour(this.CurrentOpacity, this.CurrentColour);
				this.LowerMarker2?.UpdateColour(this.CurrentOpacity, this.CurrentColour);

				this.measurementService?.NotifyMeasurementChanged();
			}

			// Applied after the base colours above, so the highlight wins.
			this.HighlightNearestPoint(this.nearestPoint);
			await this.Redraw(viewer);
		}

		/// <summary>
		/// Changes the position of the mouse only when the mouse has left a saved measurement (not currently being drawn).
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseLeave(IViewer viewer)
		{
			// A plan drag in progress keeps the hover state.
			if (this.IsDeleted || !this.IsComplete || this.dragStartMouseDownNdcPosition != null)
			{
				return;
			}

			if (this.ParentMeasurementArea != null)
			{
				// On a line of an area the hovered marker is forgotten at once; a standalone line
				// keeps nearestPoint.
				this.nearestPoint = NearestPoint.None;
				await this.ParentMeasurementArea.UpdateMouseOver(false);
			}
			else
			{
				this.IsMouseOver = false;
				await viewer.SetCursor("default");

				this.measurementService?.NotifyMeasurementChanged();
			}

			this.LowerMarker1.UpdateColour(this.CurrentOpacity, this.CurrentColour);
			this.LowerMarker2?.UpdateColour(this.CurrentOpacity, this.CurrentColour);
			// The midpoint marker is removed from Overlay2DScene before the redraw.
			await this.ClearMidPointMarker(viewer);
			await this.Redraw(viewer);
		}

		/// <summary>
		/// Starts the drag of the position the mouse is clicking on.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="eventArgs">The pointer's arguments.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseDown(IViewer viewer, PointerInteractionEventArgs eventArgs)
		{
			// On spherical images a drag can start only on a selected, complete line while a
			// measurement engine exists.
			if (this.IsSelected && this.viewer.ViewerMeasurementEngine != null && this.IsComplete)
			{
				eventArgs.IsHandled = true;
				// This position being non-null is what lets OnMouseMove drag.
				this.dragStartMouseDownPosition = this.viewer.SphericalImageViewer.MousePosition;

				this.IsMouseOver = true;
				this.selectedPoint = this.FindNearestPointFromSphericalMouse();

				if (this.viewer.PointDragEngine != null)
				{
					// Anything but marker 1, including None and the middle, starts the drag engine
					// on point 2.
					if (this.selectedPoint == NearestPoint.LowerMarker1)
					{
						await this.viewer.PointDragEngine.StartPointDragging(this.LowerMeasurementPoint1);
						this.viewer.PointDragEngine.SetStartingPosition(this.LowerMeasurementPoint1);
					}
					else
					{
						await this.viewer.PointDragEngine.StartPointDragging(this.LowerMeasurementPoint2);
						this.viewer.PointDragEngine.SetStartingPosition(this.LowerMeasurementPoint2);
					}
				}
			}
		}

		/// <summary>
		/// Starts the drag of the position the mouse is clicking on.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="eventArgs">The pointer's arguments.</param>
		/// <param name="mouseDownNdcPosition">The position in NDC to show the marker.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseDown(IViewer viewer, PointerInteractionEventArgs eventArgs, Vector2 mouseDownNdcPosition)
		{
			// On plans no measurement engine is required to start a drag.
			if (this.IsSelected && this.IsComplete)
			{
				eventArgs.IsHandled = true;
				this.dragStartMouseDownNdcPosition = mouseDownNdcPosition;

				this.IsMouseOver = true;
				this.selectedPoint = this.FindNearestPoint(this.viewer.FlatImageViewer.MouseOverNdcXY);

				// The drag engine is used only for standalone lines.
				if (this.viewer.PointDragEngine != null && this.ParentMeasurementArea == null)
				{
					Vector3D markerPositionToBeDragged;
					if (this.selectedPoint == NearestPoint.LowerMarker1)
					{
						markerPositionToBeDragged = this.LowerMarker1.Position;
					}
					else
					{
						// selectedPoint is forced to marker 2, so UpdateSelectedPosition moves an
						// end even when the middle or nothing was picked.
						this.selectedPoint = NearestPoint.LowerMarker2;
						markerPositionToBeDragged = this.LowerMarker2.Position;
					}

					await this.viewer.PointDragEngine.StartPointDragging(markerPositionToBeDragged);
					this.viewer.PointDragEngine.SetStartingPosition(markerPositionToBeDragged);
				}
			}
		}

		/// <summary>
		/// Continues the drag of the position the mouse is clicking on (only if the user is dragging it).
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="eventArgs">The event args for the pointer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseMove(IViewer viewer, PointerInteractionEventArgs eventArgs)
		{
			// Only a spherical mouse down starts this drag; a plan drag is handled by the
			// FlatImageViewer overload.
			if (this.IsSelected && this.dragStartMouseDownPosition != null && this.IsComplete)
			{
				Vector3D? point = null;
				// With photogrammetry no point-cloud pick is made, so point stays null and the
				// move does nothing.
				if (!(this.viewer.ViewerMeasurementEngine.GetMeasurementMethod() is PhotogrammetryMeasurementMethod))
				{
					var pointCloud = await this.viewer.PointCloudViewer.GetPointPositionOfMouseOver(this.viewer.SphericalImageViewer.MouseNdcPosition.Value);
					point = pointCloud?.Position?.ToVector3D();
				}

				if (point == null)
				{
					return;
				}

				// The marker is found once per drag and kept until OnMouseUp resets it, so the
				// same marker follows the mouse even after it moves outside the threshold.
				if (this.nearestPoint == NearestPoint.None)
				{
					this.nearestPoint = this.FindNearestPoint(point.Value);
					this.HighlightNearestPoint(this.nearestPoint);
				}

				// Dragging the middle of a standalone line does nothing.
				if (this.nearestPoint != NearestPoint.None && (this.nearestPoint != NearestPoint.MiddleMarker || this.ParentMeasurementArea != null))
				{
					await this.viewer.SetCursor("grabbing");

					// SplitMeasurementLine sets nearestPoint to marker 2, so the branch below
					// moves the new corner during this same move.
					if (this.nearestPoint == NearestPoint.MiddleMarker)
					{
						this.SplitMeasurementLine();
					}

					Vector3D? oldPoint = null;
					if (this.nearestPoint == NearestPoint.LowerMarker1)
					{
						oldPoint = this.LowerMeasurementPoint1;
						this.UpdatePosition1(point.Value);
					}
					else if (this.nearestPoint == NearestPoint.LowerMarker2)
					{
						oldPoint = this.LowerMeasurementPoint2;
						this.UpdatePosition2(point.Value);
					}

					// Handlers receive the point's position from before the move.
					this.LineChanged?.Invoke(this, oldPoint);

					await this.Redraw(this.viewer);

					if (this.viewer.PointDragEngine != null)
					{
						// The drag engine's start follows the mouse, so each move starts from the
						// last one.
						this.viewer.PointDragEngine.SetStartingPosition(point.Value);
					}

					// Only standalone lines recalculate their own distance here.
					if (this.ParentMeasurementArea == null)
					{
						await this.CalculateDistance(this.viewer.Asset, this.viewer, this.viewer.Scene.ImageScene, isPointCloudBased: true);
					}

					this.measurementService.NotifyMeasurementChanged();
					eventArgs.IsHandled = true;
				}
			}
		}

		/// <summary>
		/// Continues the drag of the position the mouse is clicking on (only if the user is dragging it).
		/// </summary>
		/// <param name="flatImageViewer">The flat image viewer.</param>
		/// <param name="eventArgs">The event args for the pointer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseMove(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs)
		{
			if (this.IsSelected && this.dragStartMouseDownNdcPosition != null && this.IsComplete)
			{
				if (this.nearestPoint == NearestPoint.None)
				{
					this.nearestPoint = this.FindNearestPoint(flatImageViewer.MouseOverNdcXY);
					this.HighlightNearestPoint(this.nearestPoint);
				}

				if (this.nearestPoint != NearestPoint.None && (this.nearestPoint != NearestPoint.MiddleMarker || this.ParentMeasurementArea != null))
				{
					// When the mouse is not over the plan, the move is ignored and the drag
					// continues.
					var mousePosition = flatImageViewer.MouseOverPosition;
					if (mousePosition == null)
					{
						return;
					}

					await flatImageViewer.Viewer.SetCursor("grabbing");
					if (this.nearestPoint == NearestPoint.MiddleMarker)
					{
						this.SplitMeasurementLine();
					}

					Vector3D? oldPoint = null;
					if (this.nearestPoint == NearestPoint.LowerMarker1)
					{
						oldPoint = this.LowerMeasurementPoint1;
						this.UpdatePosition1(flatImageViewer, mousePosition.Value);
					}
					else if (this.nearestPoint == NearestPoint.LowerMarker2)
					{
						oldPoint = this.LowerMeasurementPoint2;
						this.UpdatePosition2(flatImageViewer, mousePosition.Value);
					}

					this.LineChanged?.Invoke(this, oldPoint);

					await this.Redraw(flatImageViewer.Viewer);

					if (this.viewer.PointDragEngine != null)
					{
						this.viewer.PointDragEngine.SetStartingPosition(mousePosition.Value);
					}

					if (this.ParentMeasurementArea == null)
					{
						// Plan distances are never marked as point-cloud based.
						await this.CalculateDistance(flatImageViewer.Asset, flatImageViewer.Viewer, flatImageViewer.Viewer.Scene.Overlay2DScene, false);
					}

					this.measurementService.NotifyMeasurementChanged();
					eventArgs.IsHandled = true;
				}
			}
		}

		/// <summary>
		/// Raises the delete event for the end marker nearest to the mouse.
		/// </summary>
		/// <param name="flatImageViewer">The flat image viewer.</param>
		/// <param name="eventArgs">The event args for the pointer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task OnMouseDragEnd(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs)
		{
			// A corner is deleted only on a selected line, and only when no measurement is being
			// made.
			if (this.IsSelected && !flatImageViewer.Viewer.ViewerMeasurementEngine.IsMeasuring)
			{
				if (this.nearestPoint == NearestPoint.None)
				{
					this.nearestPoint = this.FindNearestPoint(flatImageViewer.MouseOverNdcXY);
					this.HighlightNearestPoint(this.nearestPoint);
				}

				// Neither the middle marker nor empty space deletes anything.
				if (this.nearestPoint != NearestPoint.None && this.nearestPoint != NearestPoint.MiddleMarker)
				{
					Vector3D? editPoint = null;
					if (this.nearestPoint == NearestPoint.LowerMarker1)
					{
						editPoint = this.LowerMeasurementPoint1;
					}
					else if (this.nearestPoint == NearestPoint.LowerMarker2)
					{
						editPoint = this.LowerMeasurementPoint2;
					}

					if (editPoint == null)
					{
						return;
					}

					// Only the corner's position is passed; the deletion itself is left to the
					// handlers.
					this.DeleteLineEvent?.Invoke(this, editPoint.Value);
					eventArgs.IsHandled = true;

					await Task.CompletedTask;
				}
			}
		}

		/// <summary>
		/// Clears all drawables off this line when it's over.
		/// </summary>
		/// <param name="viewer">The photo viewer.</param>
		/// <param name="scene">the scene.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task Clear(ThreeViewer viewer, Scene scene)
		{
			// The drawables are removed from the given scene, but the properties still hold them.
			if (this.LowerMarker1 != null)
			{
				await viewer.Scene.Remove(this.LowerMarker1, scene);
			}

			if (this.LowerMarker2 != null)
			{
				await viewer.Scene.Remove(this.LowerMarker2, scene);
			}

			if (this.UpperMarker1 != null)
			{
				await viewer.Scene.Remove(this.UpperMarker1, scene);
			}

			if (this.UpperMarker2 != null)
			{
				await viewer.Scene.Remove(this.UpperMarker2, scene);
			}

			if (this.LowerLineDrawable != null)
			{
				await viewer.Scene.Remove(this.LowerLineDrawable, scene);
			}

			if (this.UpperLineDrawable != null)
			{
				await viewer.Scene.Remove(this.UpperLineDrawable, scene);
			}

			if (this.MidPointMarker != null)
			{
				await viewer.Scene.Remove(this.MidPointMarker, scene);
			}

			await this.ClearDistanceDrawables(viewer, scene);
		}

		/// <summary>
		/// Creates a line marker drawable.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="layer">the layer to assign it to.</param>
		/// <param name="markerNumber">the marker number.</param>
		/// <returns>a <see cref="MeasurementLineMarkerDrawable"/>.</returns>
		internal async Task<MeasurementLineMarkerDrawable> CreateLineMarker(
			ThreeViewer viewer,
			Layer layer,
			int markerNumber)
		{
			// Plan measurements get 2D drawables and all others get 3D ones; the same rule applies
			// to lines and labels.
			return this.IsPlanMeasurement ?
				await MeasurementLineMarker2DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, layer, markerNumber) :
				await MeasurementLineMarker3DDrawable.Create(this, viewer, viewer.Three, viewer.Scene, layer, markerNumber);
		}

		/// <summary>
		/// Creates the drawable for showing a distance between measurement points.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <param name="layer">the layer.</param>
		/// <returns>A <see cref="MeasurementLabelDrawable"/>.</returns>
		internal async Task<MeasurementLabelDrawable> CreateDistanceDrawable(ThreeViewer viewer, Layer layer)
		{
			return this.IsPlanMeasurement ?
				await MeasurementDistance2DDrawable.FromMeasurementDistanceAsync(this, viewer, layer, 0.14) :
				await MeasurementDistance3DDrawable.FromMeasurementDistanceAsync(this, viewer, layer, 0.14);
		}

		/// <summary>
		/// Calculates the distance of this line.
		/// </summary>
		/// <param name="asset">The asset to calculate coordinates from.</param>
		/// <param name="viewer">the viewer.</param>
		/// <param name="scene">the scene.</param>
		/// <param name="isPointCloudBased">used for auto update.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task CalculateDistance(Asset asset, ThreeViewer viewer, Scene scene, bool isPointCloudBased)
		{
			this.IsPointCloudBased = isPointCloudBased;
			// The distance is null until both lower ends are set.
			this.Distance = MeasurementHelper.CalculateDistance(this, asset, isPointCloudBased);

			// The old labels are removed first, so repeated calls do not stack labels.
			if (this.LowerMeasurementDistanceDrawable != null)
			{
				await viewer.Scene.Remove(this.LowerMeasurementDistanceDrawable, scene);
			}

			if (this.UpperMeasurementDistanceDrawable != null)
			{
				await viewer.Scene.Remove(this.UpperMeasurementDistanceDrawable, scene);
			}

			this.LowerMeasurementDistanceDrawable = await this.CreateDistanceDrawable(viewer, Layer.Measurement);
			// With only one end, the label sits halfway to the line drawable's second point; the
			// first lower point must be set.
			var positionLower = this.LowerMeasurementPoint2 != null ? this.CalculateMidpoint() : (this.LowerMeasurementPoint1.Value + this.LowerLineDrawable.Point2.Value) / 2;
			await this.LowerMeasurementDistanceDrawable.SetPosition(viewer, positionLower);

			// The upper label is added once the first upper point exists.
			if (this.UpperMeasurementPoint1 != null)
			{
				this.UpperMeasurementDistanceDrawable = await this.CreateDistanceDrawable(viewer, Layer.AboveMeasurement);
				var positionUpper = (this.UpperMeasurementPoint1.Value + this.UpperMeasurementPoint2.Value) / 2;
				await this.UpperMeasurementDistanceDrawable.SetPosition(viewer, positionUpper);
			}
		}

		/// <summary>
		/// Removes the distance drawables traceable to this measurement line from the scene.
		/// </summary>
		/// <param name="viewer">The <see cref="ThreeViewer"/>.</param>
		/// <param name="scene">The scene to clear the drawables from.</param>
		/// <returns>A <see cref="Task"/>. </returns>
		internal async Task ClearDistanceDrawables(ThreeViewer viewer, Scene scene)
		{
			if (this.LowerMeasurementDistanceDrawable != null)
			{
				await viewer.Scene.Remove(this.LowerMeasurementDistanceDrawable, scene);
			}

			if (this.UpperMeasurementDistanceDrawable != null)
			{
				await viewer.Scene.Remove(this.UpperMeasurementDistanceDrawable, scene);
			}
		}

		/// <summary>
		/// Draws the midpoint of the visible line.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		internal async Task DrawMidPointMarker(IViewer viewer)
		{
			// Only complete lines that are not deleted get a midpoint marker.
			if (this.IsDeleted || !this.IsComplete)
			{
				return;
			}

			ThreeViewer ndc = viewer as ThreeViewer;
			// Clearing first keeps at most one midpoint marker in the scene.
			await this.ClearMidPointMarker(viewer);

			this.MidPointMarker = await this.CreateLineMarker(ndc, Layer.Measurement, 3);

			// Always Overlay2DScene, the same scene that ClearMidPointMarker removes it from.
			await ndc.Scene.Add(this.MidPointMarker, ndc.Scene.Overlay2DScene);

			var midPoint = this.CalculateMidpoint();
			var coordinate = SphericalCoordinate.FromVector3D(midPoint);
			var displayPosition = ndc.FlatImageViewer.ConvertPlanXYZToNDC(midPoint) ?? midPoint;

			this.MidPointMarker.SetPosition(midPoint, displayPosition, coordinate.Normalize());
			// The new marker takes the hover colours at once.
			this.HighlightNearestPoint(this.nearestPoint);
		}

		/// <summary>
		/// Clears the MidPointMarker after setting.
		/// </summary>
		/// <param name="viewer"> used to clear mouse.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		internal async Task ClearMidPointMarker(IViewer viewer)
		{
			var ndc = viewer as ThreeViewer;
			if (this.MidPointMarker != null)
			{
				await ndc.Scene.Remove(this.MidPointMarker, ndc.Scene.Overlay2DScene);
				this.MidPointMarker = null;
			}
		}

		/// <summary>
		/// Updates colours and visibility based off whether this measurement is the nearest.
		/// </summary>
		/// <param name="viewer">the viewer.</param>
		/// <returns>a <see cref="Task"/>.</returns>
		public async Task Redraw(IViewer viewer)
		{
			// A deleted line draws nothing and does not request a redraw.
			if (this.IsDeleted)
			{
				return;
			}

			await this.semaphore.WaitAsync();

			try
			{
				if (this.LowerMarker1 != null)
				{
					// A selected line keeps the colours set by HighlightNearestPoint; an
					// unselected one is reset to the line's colour.
					if (!this.IsSelected)
					{
						this.LowerMarker1.UpdateColour(this.CurrentOpacity, this.CurrentColour);
					}

					await this.LowerMarker1.Redraw();
				}

				if (this.LowerMarker2 != null)
				{
					if (!this.IsSelected)
					{
						this.LowerMarker2.UpdateColour(this.CurrentOpacity, this.CurrentColour);
					}

					await this.LowerMarker2.Redraw();
				}

				if (this.UpperMarker1 != null)
				{
					if (!this.IsSelected)
					{
						this.UpperMarker1.UpdateColour(this.CurrentOpacity, this.CurrentColour);
					}

					await this.UpperMarker1.Redraw();
				}

				if (this.UpperMarker2 != null)
				{
					if (!this.IsSelected)
					{
						this.UpperMarker2.UpdateColour(this.CurrentOpacity, this.CurrentColour);
					}

					await this.UpperMarker2.Redraw();
				}

				if (this.LowerLineDrawable != null)
				{
					// Redraw runs with the line unlocked, and the lock state is restored
					// afterwards.
					var current = this.LowerLineDrawable.IsLocked;
					this.LowerLineDrawable.IsLocked = false;
					await this.LowerLineDrawable.Redraw();
					this.LowerLineDrawable.IsLocked = current;
				}

				if (this.UpperLineDrawable != null)
				{
					var current = this.UpperLineDrawable.IsLocked;
					this.UpperLineDrawable.IsLocked = false;
					await this.UpperLineDrawable.Redraw();
					this.UpperLineDrawable.IsLocked = current;
				}

				// Only lines of an area show a midpoint marker, drawn while hovered and removed
				// otherwise.
				if (this.IsMouseOver && this.ParentMeasurementArea != null)
				{
					await this.DrawMidPointMarker(viewer);
					await this.MidPointMarker.Redraw();
				}
				else if (!this.IsMouseOver && this.ParentMeasurementArea != null)
				{
					await this.ClearMidPointMarker(viewer);
				}
			}
			finally
			{
				this.semaphore.Release();
			}

			// The redraw is requested after the semaphore has been released.
			viewer.RequestRedraw();
		}

		/// <summary>
		/// Calculates the midpoint depending on whether or not there's two measurement points.
		/// </summary>
		/// <returns>The <see cref="Vector3D"/> of the midpoint.</returns>
		public Vector3D CalculateMidpoint() =>
			this.LowerMeasurementPoint2 != null ?
				(this.LowerMeasurementPoint1.Value + this.LowerMeasurementPoint2.Value) / 2 :
				(this.LowerMeasurementPoint1.Value + this.LowerLineDrawable.Point2.Value) / 2;

		/// <summary>
		/// Allows modifying the positions of markers when they are being modified.
		/// </summary>
		/// <param name="position">the position.</param>
		/// <returns>a <see cref="Task" />.</returns>
		private async Task Redraw(Vector3D position)
		{
			// selectedPoint comes from mouse down. None or the middle moves nothing, but the line
			// is still redrawn and its distance recalculated.
			if (this.selectedPoint == NearestPoint.LowerMarker1)
			{
				// On a flat asset the position is a plan position, and its display position is
				// converted to NDC.
				if (this.viewer.IsAssetFlat)
				{
					this.UpdatePosition1(this.viewer.FlatImageViewer, position);
				}
				else
				{
					this.UpdatePosition1(position);
				}
			}
			else if (this.selectedPoint == NearestPoint.LowerMarker2)
			{
				if (this.viewer.IsAssetFlat)
				{
					this.UpdatePosition2(this.viewer.FlatImageViewer, position);
				}
				else
				{
					this.UpdatePosition2(position);
				}
			}

			await this.Redraw(this.viewer);

			// A flat asset is never point-cloud based; any other asset always is, here.
			if (this.viewer.IsAssetFlat)
			{
				await this.CalculateDistance(this.viewer.Asset, this.viewer, this.viewer.Scene.Overlay2DScene, false);
			}
			else
			{
				await this.CalculateDistance(this.viewer.Asset, this.viewer, this.viewer.Scene.ImageScene, isPointCloudBased: true);
			}
		}
	}
}
