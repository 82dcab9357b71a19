/*
 * Tracks one tag position measurement built from up to two clicks in the viewer. The first click
 * places a lower marker, stores its point and pan/tilt, sets Position unless the measurement is a
 * projection, and may add a position label. The second click places an upper marker. In projection
 * mode, Position is then worked out where the two pan/tilt directions intersect. Once IsComplete
 * is true, the next AddAsync removes the drawables and starts again. AddPointAsync replays a saved
 * position, and RedrawAsync refreshes whichever markers exist.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
	public partial class TagPositionPoint : IMeasurement, IPhotogrammetryMeasurement
	{
		private bool hasLower;
		private bool hasUpper;
		/// <summary>
		/// Backs IsComplete; AddAsync reads it to decide whether the next click starts a fresh
		/// measurement.
		/// </summary>
		private bool isComplete;

		private readonly IId id;

		/// <summary>
		/// Comes from the first click unless IsProjection is set; in that case it is the
		/// intersection computed on the second click.
		/// </summary>
		private Vector3D position;
		private Vector3D? lowerMeasurementPoint;
		/// <summary>
		/// The lower and upper pan/tilt pairs are copied from their markers after SetPosition and
		/// are the inputs to the intersection calculation.
		/// </summary>
		private Vector2D? lowerMeasurementPanAndTilt;
		private Vector2D? upperMeasurementPanAndTilt;
		private MeasurementPointMarkerDrawable lowerMarker;
		private MeasurementPointMarkerDrawable upperMarker;
		private MeasurementLabelDrawable positionLabel;
		private bool isMouseOver;

		private string errorMessage;
		private bool hasErrors;
		private bool isSelected;
		private bool isDeleted;

		public bool IsMultiPointMeasurement { get { return false; } }

		/// <summary>
		/// Decides whether the first click sets Position directly or the second click computes it,
		/// and is passed to each marker it creates.
		/// </summary>
		public bool IsProjection { get; set; }
		public bool IsPlanMeasurement { get; set; }
		public bool IsMouseOver { get { return isMouseOver; } set { isMouseOver = value; } }

		public IId Id { get { return id; } }

		public Vector3D Position
		{
			get { return position; }
			set { position = value; }
		}

		// LOWER MEASUREMENT
		internal Vector3D? LowerMeasurementPoint { get { return lowerMeasurementPoint; } private set { lowerMeasurementPoint = value; } }
		internal Vector2D? LowerMeasurementPanAndTilt { get { return lowerMeasurementPanAndTilt; } private set { lowerMeasurementPanAndTilt = value; } }

		// UPPER MEASUREMENT
		internal Vector2D? UpperMeasurementPanAndTilt { get { return upperMeasurementPanAndTilt; } private set { upperMeasurementPanAndTilt = value; } }

		internal MeasurementPointMarkerDrawable LowerMarker { get { return lowerMarker; } private set { lowerMarker = value; } }
		internal MeasurementPointMarkerDrawable UpperMarker { get { return upperMarker; } private set { upperMarker = value; } }
		internal MeasurementLabelDrawable PositionLabel { get { return positionLabel; } private set { positionLabel = value; } }

		public int CurrentColour { get; }

		public double CurrentOpacity { get; }

		/// <summary>
		/// This property and the next two all report IsComplete, so they are true or false
		/// together.
		/// </summary>
		public bool PrimaryMeasurementPointsComplete { get { return IsComplete; } }

		public bool MeasurementPointsComplete
		{
			get
			{
				return IsComplete;
			}
		}

		public bool IsOnlyLowerMeasurementComplete
		{
			get
			{
				return IsComplete;
			}
		}

		public bool HasUpperMeasurementStarted
		{
			get
			{
				// Always false; the upper marker never counts as a started upper measurement here.
				return false;
			}
		}

		public bool IsComplete { get { return isComplete; } }

		public bool HasErrors
		{
			get
			{
				return hasErrors;
			}
			set
			{
				hasErrors = value;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				errorMessage = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		public bool IsDeleted
		{
			get
			{
				return isDeleted;
			}
			set
			{
				isDeleted = value;
			}
		}

		public async ValueTask AddAsync(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate, Scene scene)
		{
			// A finished measurement is removed from the scene and its markers are dropped, so the
			// click below becomes a new first click.
			if (IsComplete)
			{
				await ClearDrawables(viewer, scene);

				LowerMarker = null;
				UpperMarker = null;
			}

			if (LowerMarker == null)
			{
				// This is the first click, so we create the lower marker.
				LowerMarker = await CreateMarker(viewer, Layer.MeasurementLowerBoundAndPosition, 1);
				await viewer.Scene.Add(LowerMarker, scene);

				LowerMarker.SetPosition(viewer, position, displayPosition, coordinate);
				// Read back from the marker after SetPosition, so the stored point is whatever the
				// marker ended up holding, not necessarily the position argument.
				LowerMeasurementPoint = LowerMarker.Position;
				LowerMeasurementPanAndTilt = LowerMarker.PanAndTilt;

				// If it's projected, we don't want to display the position.
				if (!IsProjection)
				{
					Position = position;
				}

				// CanShowPositionLabel needs a display position and a project that allows
				// height/depth measurement.
				if (CanShowPositionLabel(viewer, displayPosition))
				{
					var labelText = MeasurementToDisplayTextUtility.GetDisplayText(this, viewer.Project.DefaultDisplayMeasurementUnit, false);
					PositionLabel = await CreateLabelDrawable(viewer, Layer.MeasurementLowerBoundAndPosition, labelText);
					// The base CreateLabelDrawable returns null, so a label exists only when a
					// derived type supplies one.
					if (PositionLabel != null)
						await PositionLabel.SetPosition(viewer, LowerMarker.Position);
				}

				viewer.RequestRedraw();
				return;
			}

			if (UpperMarker == null)
			{
				// This is the second click, so we create the upper marker.
				// The first measurement point has already been added to the scene, so the drawable has been created.
				UpperMarker = await CreateMarker(viewer, Layer.MeasurementUpperBound, 1);
				await viewer.Scene.Add(UpperMarker, scene);

				UpperMarker.SetPosition(viewer, position, displayPosition, coordinate);
				UpperMeasurementPanAndTilt = UpperMarker.PanAndTilt;

				// When it's a projection, we need to calculate the position of the intersecting point.
				if (IsProjection)
				{
					// Both pan/tilt values exist at this point: the lower one comes from the first
					// click and the upper one was assigned just above.
					var distanceToIntersectingPoint = MeasurementHelper.GetDistanceToIntersectingPoint(LowerMeasurementPanAndTilt.Value, UpperMeasurementPanAndTilt.Value, viewer.Asset.HeightOffset.Value);

					// With no asset view, the reference angle falls back to 0 radians.
					double viewAngle = viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
					// Starts from the camera position and follows the lower pan/tilt direction,
					// rotated by the view angle, out to the computed distance.
					Position = MeasurementHelper.GetIntersectingPoint(viewer.View.Position, LowerMeasurementPanAndTilt.Value, viewAngle, distanceToIntersectingPoint);
				}

				viewer.RequestRedraw();
				// If both markers exist and IsComplete is still false, a further call reaches
				// neither branch and changes nothing.
				return;
			}
		}

		/// <summary>
		/// Plan measurements get a 2D marker and all others a 3D one; both get this measurement's
		/// projection flag and the marker number.
		/// </summary>
		internal async Task<MeasurementPointMarkerDrawable> CreateMarker(ThreeViewer viewer, Layer layer, int markerNumber)
		{
			if (this.IsPlanMeasurement)
				return await MeasurementPointMarker2DDrawable.CreateMarkerAsync(this, viewer, viewer.Three, viewer.Scene, layer, this.IsProjection, markerNumber);

			return await MeasurementPointMarker3DDrawable.CreateMarkerAsync(this, viewer, viewer.Three, viewer.Scene, layer, this.IsProjection, markerNumber);
		}

		/// <summary>
		/// Virtual and returns null here; only an override produces a position label.
		/// </summary>
		internal virtual async Task<MeasurementLabelDrawable> CreateLabelDrawable(ThreeViewer viewer,Layer layer, string initialText)
		{
			await Task.CompletedTask;
			return null;
		}

		private bool CanShowPositionLabel(ThreeViewer viewer, Vector3D? displayPosition)
		{
			if (!displayPosition.HasValue)
				return false;

			if (!viewer.Project.CanMeasureHeightDepth)
				return false;

			return true;
		}

		/// <summary>
		/// Only removes the drawables from the scene and leaves the fields set; AddAsync clears the
		/// marker fields itself afterwards.
		/// </summary>
		public async Task ClearDrawables(ThreeViewer viewer, Scene scene)
		{
			if (LowerMarker != null)
			{
				await viewer.Scene.Remove(LowerMarker, scene);
			}

			if (UpperMarker != null)
			{
				await viewer.Scene.Remove(UpperMarker, scene);
			}

			if (PositionLabel != null)
			{
				await viewer.Scene.Remove(PositionLabel, scene);
			}
		}

		/// <summary>
		/// Uses only the first entry of each list and does nothing if either list is empty. In
		/// projection mode it calls AddPoint a second time with the same position and coordinate.
		/// </summary>
		public async ValueTask AddPointAsync(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, Scene scene)
		{
			if (savedPositions.Any() && savedDisplayPositions.Any())
			{
				// The spherical coordinate is derived from the saved position, not from the
				// display position.
				var sphericalCoordinate = SphericalCoordinate.FromVector3D(savedPositions.First());
				await AddPoint(viewer, savedPositions.First(), savedDisplayPositions.First(), sphericalCoordinate, scene);

				if (this.IsProjection)
				{
					await AddPoint(viewer, savedPositions.First(), savedDisplayPositions.First(), sphericalCoordinate, scene);
				}
			}
		}

		#region R2S.Web methods

		/// <summary>
		/// Only the markers are redrawn; the position label is not touched here.
		/// </summary>
		public async Task RedrawAsync()
		{
			if (LowerMarker != null)
				await LowerMarker.Redraw();

			if (UpperMarker != null)
				await UpperMarker.Redraw();
		}
		#endregion
	}
}
