/*
 * Handles a tag position: a measurement made of one point that has no length or area. AddPoint
 * places the point and marks the measurement complete, and the getters report that single point. A
 * projected tag needs a point in the lower image and then in the upper one.
 * WillPanAndTiltPairBeValid checks an upper click against the stored lower pan and tilt before
 * that second point is accepted.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.R2SViewer.Core;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
	public partial class TagPositionPoint
	{
		public WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType MeasurementType => WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.TagPosition;

		public TagPositionPoint(IId id, bool isPlanMeasurement, bool isProjection)
		{
			this.id = id;
			IsPlanMeasurement = isPlanMeasurement;
			IsProjection = isProjection;
		}

		public async ValueTask AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate? coordinate, Scene scene)
		{
			// With no spherical coordinate given, one is derived from the position itself and
			// normalized, so a click without a coordinate can still be placed.
			await AddAsync(viewer, position, displayPosition, coordinate ?? SphericalCoordinate.FromVector3D(position).Normalize(), scene);

			// A projected position needs the point in both images; otherwise the first click places it.
			isComplete = IsProjection ? UpperMarker != null : LowerMarker != null;
		}

		public ValueTask LoadSavedPoints(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, Scene scene, bool isPointCloudBased)
		{
			return AddPointAsync(viewer, savedPositions, savedDisplayPositions, scene);
		}

		public List<Vector3D> GetPoints()
		{
			// Holds at most one point, and none until the lower point exists, so a caller counting
			// points sees 0 and then 1.
			return LowerMeasurementPoint.HasValue ? new List<Vector3D> { Position } : new List<Vector3D>();
		}

		public double? GetCalculatedMeasurement()
		{
			// A position has no measured value, so callers get null rather than a number.
			return null;
		}

		public Vector3D CalculateMidpoint()
		{
			return Position;
		}

		public Vector3D GetFirstMeasurementPoint()
		{
			// Before the lower point is placed, the tag's Position stands in as the first point.
			return LowerMeasurementPoint ?? Position;
		}

		public Task CalculateDistance(Asset asset, ThreeViewer viewer, Scene scene, bool isPointCloudBased)
		{
			// A position has no distance to calculate.
			return Task.CompletedTask;
		}

		public Task Redraw(IViewer viewer)
		{
			return RedrawAsync();
		}

		public bool WillPanAndTiltPairBeValid(SphericalCoordinate coordinate)
		{
			// The upper point can pair only once a lower pan and tilt are stored. The stored X is
			// checked against the pan and Y against the tilt, and both helper checks must pass.
			return LowerMeasurementPanAndTilt.HasValue &&
				MeasurementHelper.AreTiltAnglesValidForDistance(LowerMeasurementPanAndTilt.Value.Y, coordinate.Tilt) &&
				MeasurementHelper.ArePanAnglesValidForDistance(LowerMeasurementPanAndTilt.Value.X, coordinate.Pan);
		}
	}
}
