/*
 * Implements the measurement interface for a single point, which has one position and no length.
 * The calculated measurement is null, and the midpoint and the first point are the position
 * itself. Adding, loading and clearing go to Draw, Hydrate and Remove. Pointer events go to the
 * left-button handlers, chosen by whether the point is on a plan.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using ThreeCS;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Vector3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;
using System.Drawing;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class MeasurementPoint
    {
        public WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType MeasurementType => WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.Point;

        /// <summary>
        /// The plan and projection flags come in the opposite order to MeasurementLine's
        /// constructor, so check the argument order at call sites.
        /// </summary>
        public MeasurementPoint(ThreeViewer viewer, MeasurementService measurementService, IId id, bool isPlanMeasurement, bool isProjection)
        {
            this.viewer = viewer;
            this.measurementService = measurementService;
            this.Id = id;
            this.IsPlanMeasurement = isPlanMeasurement;
            this.IsProjection = isProjection;
        }

        /// <summary>
        /// A missing coordinate is derived from the position and normalised, as the line and the
        /// area do.
        /// </summary>
        public ValueTask AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate? coordinate, Scene scene) =>
            Draw(viewer, scene, position, displayPosition, coordinate ?? SphericalCoordinate.FromVector3D(position).Normalize());

        public ValueTask LoadSavedPoints(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, Scene scene, bool isPointCloudBased) =>
            Hydrate(viewer, scene, savedPositions, savedDisplayPositions);

        /// <summary>
        /// The list is empty until LowerMeasurementPoint is set, and then its one entry is
        /// Position.
        /// </summary>
        public List<Vector3D> GetPoints() => LowerMeasurementPoint.HasValue ? new List<Vector3D> { Position } : new List<Vector3D>();

        /// <summary>
        /// A point has no length or area to report.
        /// </summary>
        public double? GetCalculatedMeasurement() => null;

        public Vector3D CalculateMidpoint() => Position;

        public Vector3D GetFirstMeasurementPoint() => Position;

        public async Task CalculateDistance(Asset asset, ThreeViewer viewer, Scene scene, bool isPointCloudBased)
        {
            // The label is rewritten only when a marker exists, so before the point is drawn this
            // does nothing.
            if (LowerMarker is not null)
            {
                await UpdateLabelText(viewer);
            }
        }

        public Task ClearDrawables(ThreeViewer viewer, Scene scene) => Remove(viewer, scene);

        /// <summary>
        /// Returns false until the lower image's pan and tilt are known. Lower tilt 0.20 with upper
        /// tilt 0.10 passes the tilt test, but pans of 0.00 and 0.10 rad (about 5.7°) fail, being
        /// over the 5° limit.
        /// </summary>
        public bool WillPanAndTiltPairBeValid(SphericalCoordinate coordinate) =>
            LowerMeasurementPanAndTilt.HasValue &&
            MeasurementHelper.AreTiltAnglesValidForDistance(LowerMeasurementPanAndTilt.Value.Y, coordinate.Tilt) &&
            MeasurementHelper.ArePanAnglesValidForDistance(LowerMeasurementPanAndTilt.Value.X, coordinate.Pan);

        /// <summary>
        /// On a plan the press is handled by its NDC position. Otherwise the cast picks the
        /// overload that takes an IViewer.
        /// </summary>
        public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) =>
            IsPlanMeasurement ? OnLeftMouseDown(viewer, eventArgs, mouseDownNdcPosition) : OnLeftMouseDown((IViewer)viewer, eventArgs);

        public Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
            OnLeftMouseDown((IViewer)viewer, eventArgs);

        /// <summary>
        /// On a plan the drag goes to the flat image viewer's handler, and the move delta is not
        /// passed on.
        /// </summary>
        public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) =>
            IsPlanMeasurement ? OnLeftMouseDrag(viewer.FlatImageViewer, eventArgs) : OnLeftMouseDrag((IViewer)viewer, eventArgs);

        public Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
            OnLeftMouseDrag((IViewer)viewer, eventArgs);

        public Task OnMouseMove(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs) => OnLeftMouseDrag(flatImageViewer, eventArgs);

        /// <summary>
        /// A click is handled as the end of a left-button press.
        /// </summary>
        public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnLeftMouseUp(viewer, eventArgs);

        public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseEnter(viewer, eventArgs);

        public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseOut(viewer, eventArgs);

        /// <summary>
        /// Shows the point in its highlight colour (while the mouse is over it or it is dragged).
        /// </summary>
        private void HighlightPoint()
        {
            IsHighlighted = true;
        }
}
}
