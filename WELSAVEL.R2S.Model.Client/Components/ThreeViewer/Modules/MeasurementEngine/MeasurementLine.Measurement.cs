namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Numerics;
	using System.Threading;
	using System.Threading.Tasks;
	using WELSAVEL.R2S.Core.DataTransfer;
	using WELSAVEL.R2S.Core.DataTransfer.Ids;
	using WELSAVEL.R2S.Mathematics;
	using WELSAVEL.R2S.Model.Client.Components.Measurements;
	using WELSAVEL.R2S.R2SViewer.Core;
	using WELSAVEL.R2S.R2SViewer.Core.Drawables;
	using ThreeCS;

	public partial class MeasurementLine
	{
		public WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType MeasurementType => WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.Line;

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementLine"/> class.
		/// </summary>
		public MeasurementLine(ThreeViewer viewer, MeasurementService measurementService, MeasurementArea parentMeasurementArea, IId id, bool isProjection, bool isPlanMeasurement)
			: this(parentMeasurementArea)
		{
			// The chained constructor has already set ParentMeasurementArea; null there makes this
			// a standalone line.
			this.viewer = viewer;
			this.measurementService = measurementService;
			this.Id = id;
			this.IsProjection = isProjection;
			this.IsPlanMeasurement = isPlanMeasurement;
		}

		/// <inheritdoc />
		ValueTask IMeasurement.AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate? coordinate, Scene scene) =>
			this.AddPoint(viewer, position, displayPosition, coordinate ?? SphericalCoordinate.FromVector3D(position).Normalize(), scene);

		/// <summary>
		/// Adds a point on the plan to this line measurement.
		/// </summary>
		public Task AddPoint(FlatImageViewer flatImageViewer, Vector3D position) => this.Draw(flatImageViewer, position);

		/// <inheritdoc />
		public ValueTask LoadSavedPoints(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, Scene scene, bool isPointCloudBased) =>
			this.Load(viewer, scene, isPointCloudBased, savedPositions, savedDisplayPositions);

		/// <inheritdoc />
		public List<Vector3D> GetPoints()
		{
			// Holds 0, 1 or 2 points in order, and only the lower ones; upper points are never
			// included.
			var points = new List<Vector3D>();
			if (this.LowerMeasurementPoint1 != null)
			{
				points.Add(this.LowerMeasurementPoint1.Value);
			}

			if (this.LowerMeasurementPoint2 != null)
			{
				points.Add(this.LowerMeasurementPoint2.Value);
			}

			return points;
		}

		/// <inheritdoc />
		public double? GetCalculatedMeasurement() => this.Distance;

		/// <inheritdoc />
		public Vector3D GetFirstMeasurementPoint() => this.LowerMeasurementPoint1.Value;

		/// <inheritdoc />
		public Task ClearDrawables(ThreeViewer viewer, Scene scene) => this.Clear(viewer, scene);

		/// <inheritdoc />
		public bool WillPanAndTiltPairBeValid(SphericalCoordinate coordinate)
		{
			// Once the first upper point is set, the pair being made is the second one, so the new
			// coordinate is checked against the second lower pan and tilt. No lower pan and tilt
			// yet means the pair is invalid.
			var lower = this.UpperMeasurementPanAndTilt1 == null ? this.LowerMeasurementPanAndTilt1 : this.LowerMeasurementPanAndTilt2;
			return lower != null &&
				MeasurementHelper.AreTiltAnglesValidForDistance(lower.Value.Y, coordinate.Tilt) &&
				MeasurementHelper.ArePanAnglesValidForDistance(lower.Value.X, coordinate.Pan);
		}

		/// <inheritdoc />
		public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) =>
			this.IsPlanMeasurement ? this.OnMouseDown(this.viewer, eventArgs, mouseDownNdcPosition) : this.OnMouseDown(this.viewer, eventArgs);

		/// <inheritdoc />
		public Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
			this.OnMouseDown(this.viewer, eventArgs);

		/// <inheritdoc />
		public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) =>
			this.IsPlanMeasurement ? this.OnMouseMove(this.viewer.FlatImageViewer, eventArgs) : this.OnMouseMove(this.viewer, eventArgs);

		/// <inheritdoc />
		public Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
			this.OnMouseMove(this.viewer, eventArgs);

		/// <inheritdoc />
		public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => this.OnMouseUp(viewer, eventArgs);

		/// <inheritdoc />
		public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => this.OnMouseOver(viewer);

		/// <inheritdoc />
		public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => this.OnMouseLeave(viewer);

		/// <summary>
		/// How near (in normalised device coordinates) the mouse must be to a marker on a plan to pick it.
		/// </summary>
		private const double NearestPointNdcDistance = 0.03;

		/// <summary>
		/// How near (in radians, seen from the camera) the mouse must be to a marker on a spherical image to pick it.
		/// </summary>
		private const double NearestPointAngle = 0.035;

		/// <summary>
		/// Moves the first point of the line.
		/// </summary>
		internal void UpdatePosition1(Vector3D position) => this.UpdatePosition1(position, position);

		/// <summary>
		/// Moves the first point of the line on a plan.
		/// </summary>
		internal void UpdatePosition1(FlatImageViewer flatImageViewer, Vector3D position) =>
			this.UpdatePosition1(position, flatImageViewer.ConvertPlanXYZToNDC(position) ?? position);

		/// <summary>
		/// Moves the second point of the line.
		/// </summary>
		internal void UpdatePosition2(Vector3D position) => this.UpdatePosition2(position, position);

		/// <summary>
		/// Moves the second point of the line on a plan.
		/// </summary>
		internal void UpdatePosition2(FlatImageViewer flatImageViewer, Vector3D position) =>
			this.UpdatePosition2(position, flatImageViewer.ConvertPlanXYZToNDC(position) ?? position);

		private void UpdatePosition1(Vector3D position, Vector3D displayPosition)
		{
			this.LowerMeasurementPoint1 = position;
			// The stored point is updated even when there is no marker yet; the marker is also
			// given the position as a normalised spherical coordinate.
			this.LowerMarker1?.SetPosition(position, displayPosition, SphericalCoordinate.FromVector3D(position).Normalize());
			// RedrawLowerLine is async void. It runs on without being awaited here, and it waits
			// for the semaphore itself.
			this.RedrawLowerLine();
		}

		private void UpdatePosition2(Vector3D position, Vector3D displayPosition)
		{
			this.LowerMeasurementPoint2 = position;
			this.LowerMarker2?.SetPosition(position, displayPosition, SphericalCoordinate.FromVector3D(position).Normalize());
			this.RedrawLowerLine();
		}

		/// <summary>
		/// Draws the line between the two lower points again, after one of them has moved.
		/// </summary>
		private async void RedrawLowerLine()
		{
			// This is the same semaphore that AddPoint and Redraw take, so the line is not rebuilt
			// while one of them is running.
			await this.semaphore.WaitAsync();
			try
			{
				// There is nothing to rebuild until both ends and a line drawable exist.
				if (this.viewer == null || this.LowerLineDrawable == null || this.LowerMeasurementPoint1 == null || this.LowerMeasurementPoint2 == null)
				{
					return;
				}

				var scene = this.IsPlanMeasurement ? this.viewer.Scene.Overlay2DScene : this.viewer.Scene.ImageScene;
				// The old drawable is replaced rather than moved. The new one is given the two
				// ends as its first and second point, in that order.
				await this.viewer.Scene.Remove(this.LowerLineDrawable, scene);

				this.LowerLineDrawable = this.IsPlanMeasurement
					? await MeasurementLine2DDrawable.Create(this, this.viewer, this.viewer.Three, this.viewer.Scene, Layer.Measurement)
					: await MeasurementLine3DDrawable.Create(this, this.viewer, this.viewer.Three, this.viewer.Scene, Layer.Measurement);
				await this.LowerLineDrawable.SetPosition(this.LowerMeasurementPoint1.Value);
				await this.LowerLineDrawable.SetPosition(this.LowerMeasurementPoint2.Value);
				// Locked once both points are set, as AddPoint does after the second point.
				this.LowerLineDrawable.IsLocked = true;
				await this.viewer.Scene.Add(this.LowerLineDrawable, scene);
				this.viewer.RequestRedraw();
			}
			finally
			{
				this.semaphore.Release();
			}
		}

		/// <summary>
		/// Finds the marker nearest to a point in the world: an end, or the middle of the line, within a tenth of its length.
		/// </summary>
		private NearestPoint FindNearestPoint(Vector3D point)
		{
			if (this.LowerMeasurementPoint1 == null || this.LowerMeasurementPoint2 == null)
			{
				return NearestPoint.None;
			}

			// The threshold is a tenth of the line's length, but never below 0.05. A 2 m line
			// gives 0.2; a 0.3 m line gives 0.05.
			var threshold = Math.Max(Vector3D.Distance(this.LowerMeasurementPoint1.Value, this.LowerMeasurementPoint2.Value) / 10, 0.05);
			return Nearest(
				Vector3D.Distance(point, this.LowerMeasurementPoint1.Value),
				Vector3D.Distance(point, this.LowerMeasurementPoint2.Value),
				Vector3D.Distance(point, this.CalculateMidpoint()),
				threshold);
		}

		/// <summary>
		/// Finds the marker nearest to the mouse on a plan, by the markers' positions on the canvas.
		/// </summary>
		private NearestPoint FindNearestPoint(Vector2D? mouseNdc)
		{
			if (mouseNdc == null || this.LowerMarker1 == null || this.LowerMarker2 == null)
			{
				return NearestPoint.None;
			}

			// Only X and Y are compared, because display positions lie on the canvas.
			double DistanceTo(Vector3D displayPosition) => Math.Sqrt(Math.Pow(displayPosition.X - mouseNdc.Value.X, 2) + Math.Pow(displayPosition.Y - mouseNdc.Value.Y, 2));

			return Nearest(
				DistanceTo(this.LowerMarker1.DisplayPosition),
				DistanceTo(this.LowerMarker2.DisplayPosition),
				DistanceTo((this.LowerMarker1.DisplayPosition + this.LowerMarker2.DisplayPosition) / 2),
				NearestPointNdcDistance);
		}

		/// <summary>
		/// Finds the marker nearest to the mouse on a spherical image, by the angle between them seen from the camera.
		/// </summary>
		private NearestPoint FindNearestPointFromSphericalMouse()
		{
			var mouse = this.viewer?.SphericalImageViewer?.MousePosition;
			if (mouse == null || this.LowerMeasurementPoint1 == null || this.LowerMeasurementPoint2 == null)
			{
				return NearestPoint.None;
			}

			var camera = this.viewer.View.Position;
			double AngleTo(Vector3D point)
			{
				var a = point - camera;
				var b = mouse.Value - camera;
				var lengths = Math.Sqrt((a.X * a.X) + (a.Y * a.Y) + (a.Z * a.Z)) * Math.Sqrt((b.X * b.X) + (b.Y * b.Y) + (b.Z * b.Z));
				// The angle comes from a·b / (|a||b|). The value is clamped because rounding can
				// push it just past ±1, where Acos gives NaN. A point at the camera gets MaxValue,
				// so it is never the nearest.
				return lengths == 0 ? double.MaxValue : Math.Acos(Math.Clamp(((a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z)) / lengths, -1, 1));
			}

			return Nearest(
				AngleTo(this.LowerMeasurementPoint1.Value),
				AngleTo(this.LowerMeasurementPoint2.Value),
				AngleTo(this.CalculateMidpoint()),
				NearestPointAngle);
		}

		private static NearestPoint Nearest(double toMarker1, double toMarker2, double toMiddle, double threshold)
		{
			var nearest = Math.Min(toMarker1, Math.Min(toMarker2, toMiddle));
			// A distance equal to the threshold still counts as near.
			if (nearest > threshold)
			{
				return NearestPoint.None;
			}

			// Ties go to marker 1, then to marker 2, then to the middle.
			return nearest == toMarker1 ? NearestPoint.LowerMarker1 : nearest == toMarker2 ? NearestPoint.LowerMarker2 : NearestPoint.MiddleMarker;
		}

		/// <summary>
		/// Shows the marker under the mouse in the highlight colour, the others in the line's colour.
		/// </summary>
		private void HighlightNearestPoint(NearestPoint point)
		{
			this.LowerMarker1?.UpdateColour(this.CurrentOpacity, point == NearestPoint.LowerMarker1 ? this.HighlightColour : this.CurrentColour);
			this.LowerMarker2?.UpdateColour(this.CurrentOpacity, point == NearestPoint.LowerMarker2 ? this.HighlightColour : this.CurrentColour);
			// The middle marker falls back to its own colour, not to the line's.
			this.MidPointMarker?.UpdateColour(this.CurrentOpacity, point == NearestPoint.MiddleMarker ? this.HighlightColour : this.MidPointColour);
		}

		/// <summary>
		/// Splits the line at its middle (the area measurement adds the new line); the drag then moves the new corner,
		/// which is now this line's second point.
		/// </summary>
		private void SplitMeasurementLine()
		{
			this.SplitLineEvent?.Invoke(this, this.CalculateMidpoint());
			// After the split the drag moves the new corner, so the move that follows updates the
			// second point.
			this.nearestPoint = NearestPoint.LowerMarker2;
		}

		/// <summary>
		/// A right click on an end of a line of an area deletes that corner.
		/// </summary>
		public Task OnMouseRightClick(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs) =>
			this.OnMouseDragEnd(flatImageViewer, eventArgs);

		/// <summary>
		/// The id of the area this line belongs to, when it is a line of an area.
		/// </summary>
		public int? AreaAssociatedLineId => this.ParentMeasurementArea?.Id?.Value;
	}

	/// <summary>
	/// Colour helpers of the measurements.
	/// </summary>
	internal static class MeasurementColourExtensions
	{
		/// <summary>
		/// Gets what to add to a colour (0xRRGGBB) to show it highlighted: each channel an eighth nearer to white.
		/// </summary>
		public static int GetHighlightDifference(this int colour)
		{
			// Each channel gains an eighth of its distance to 255, rounded down. 0x000000 gives
			// 0x1F1F1F, because 255 / 8 = 31; 0xFFFFFF gives 0. The gain never exceeds 255 minus
			// the channel, so adding it never carries into the next channel.
			int Lighten(int shift) => ((255 - ((colour >> shift) & 0xFF)) / 8) << shift;
			return Lighten(16) | Lighten(8) | Lighten(0);
		}
	}
}
