/*
 * Measures an area as a chain of measurement lines, where the start of each finished line is one
 * corner. CreateNewMeasurement makes each line, hooks the line's change, split and delete events
 * to this area and records it as the latest line. GetCorners supplies the corners for the area,
 * the points and the midpoint. Pointer events go down to the lines in list order.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using ThreeCS;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class MeasurementArea
    {
        public WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType MeasurementType => WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.Area;

        /// <summary>
        /// Lines starts empty, so until a line is created there are no corners and the area works
        /// out as 0.
        /// </summary>
        public MeasurementArea(IId id, bool isPlanMeasurement, ThreeViewer viewer, MeasurementService measurementService)
        {
            this.Id = id;
            this.isPlanMeasurement = isPlanMeasurement;
            this.viewer = viewer;
            this.measurementService = measurementService;
            this.Lines = new List<MeasurementLine>();
        }

        /// <summary>
        /// Starts the next line of the area, joined to this area's events.
        /// </summary>
        private MeasurementLine CreateNewMeasurement()
        {
            // Each line gets its own BasicId from a new Guid, and takes the area's projection and
            // plan flags and its current selection.
            var line = new MeasurementLine(this.viewer, this.measurementService, this, new BasicId(Guid.NewGuid()), this.IsProjection, this.IsPlanMeasurement)
            {
                IsSelected = this.isSelected,
            };

            // These handlers let a line's edits, splits and deletions reach this area.
            line.LineChanged += this.Measurement_LineChanged;
            line.SplitLineEvent += this.Measurement_SplitLineEvent;
            line.DeleteLineEvent += this.Measurement_DeleteLineEvent;

            this.Lines.Add(line);
            this.latestMeasurement = line;

            return line;
        }

        /// <summary>
        /// The corners of the area in order, the start of each line.
        /// </summary>
        private List<Vector3D> GetCorners() =>
            this.Lines.Where(i => i.LowerMeasurementPoint1.HasValue && i.LowerMeasurementPoint2.HasValue).Select(i => i.LowerMeasurementPoint1!.Value).ToList();

        /// <summary>
        /// Calculates the area enclosed by the lines (the corners lie in one plane).
        /// </summary>
        private void CalculateArea()
        {
            // Lines that lack either end are left out, so a line still being drawn adds no corner.
            var corners = this.GetCorners();
            double x = 0, y = 0, z = 0;

            // Sums the cross products of neighbouring corners, with the last corner joined back to
            // the first. Half the length of the sum is the polygon's area in any plane: corners
            // (0,0,0), (1,0,0), (1,1,0) and (0,1,0) give z terms 0, 1, 1 and 0, so z = 2 and the
            // area is 1.
            for (int i = 0; i < corners.Count; i++)
            {
                var a = corners[i];
                var b = corners[(i + 1) % corners.Count];
                x += (a.Y * b.Z) - (a.Z * b.Y);
                y += (a.Z * b.X) - (a.X * b.Z);
                z += (a.X * b.Y) - (a.Y * b.X);
            }

            // With fewer than three corners the terms cancel, since a×b + b×a = 0, and the area is
            // 0. The result is never negative, whichever way the corners run.
            this.Area = Math.Sqrt((x * x) + (y * y) + (z * z)) / 2;
        }

        /// <summary>
        /// The corners as drawn on the canvas.
        /// </summary>
        internal IEnumerable<Vector2D> GetDisplayPoints() =>
            this.Lines.Where(i => i.LowerMarker1 != null && i.LowerMeasurementPoint2.HasValue)
                .Select(i => new Vector2D { X = i.LowerMarker1.DisplayPosition.X, Y = i.LowerMarker1.DisplayPosition.Y });

        /// <summary>
        /// When no spherical coordinate is given, one is derived from the position and normalised.
        /// </summary>
        ValueTask IMeasurement.AddPoint(ThreeViewer viewer, Vector3D position, Vector3D displayPosition, SphericalCoordinate? coordinate, Scene scene) =>
            this.AddPoint(viewer, position, displayPosition, coordinate ?? SphericalCoordinate.FromVector3D(position).Normalize(), scene);

        /// <summary>
        /// The line being drawn (the last one started).
        /// </summary>
        internal MeasurementLine GetLastMeasurementLine() => this.latestMeasurement;

        public ValueTask LoadSavedPoints(ThreeViewer viewer, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions, Scene scene, bool isPointCloudBased) =>
            this.AddPointSerial(viewer, savedPositions, savedDisplayPositions, scene);

        public List<Vector3D> GetPoints() => this.GetCorners();

        public double? GetCalculatedMeasurement() => this.Area;

        /// <summary>
        /// Needs the first line to have its start point, because .Value on a null throws
        /// InvalidOperationException.
        /// </summary>
        public Vector3D GetFirstMeasurementPoint() => this.firstMeasurement.LowerMeasurementPoint1!.Value;

        public Vector3D CalculateMidpoint()
        {
            var corners = this.GetCorners();
            if (corners.Count == 0)
            {
                // With no finished line there is no corner to average, so the first line's start
                // is used.
                return this.GetFirstMeasurementPoint();
            }

            // This is the plain mean of the corners: (0,0,0), (2,0,0) and (2,2,0) give (4/3, 2/3,
            // 0).
            return new Vector3D(corners.Average(i => i.X), corners.Average(i => i.Y), corners.Average(i => i.Z));
        }

        public Task CalculateDistance(Asset asset, ThreeViewer viewer, Scene scene, bool isPointCloudBased) => this.CalculateAndDrawArea(viewer, scene);

        public async Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs)
        {
            // Iterates over a copy, because the line events hooked in CreateNewMeasurement can
            // change Lines while a line handles the press. The first line that marks the press
            // handled takes it.
            foreach (var line in this.Lines.ToList())
            {
                await line.OnMouseDown(mouseDownNdcPosition, clientRect, eventArgs);
                if (eventArgs.IsHandled)
                {
                    break;
                }
            }
        }

        public async Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs)
        {
            // Only the first line that marks the move handled gets it, and later lines are
            // skipped.
            foreach (var line in this.Lines.ToList())
            {
                await line.OnMouseMove(deltaMouseNdcPosition, eventArgs);
                if (eventArgs.IsHandled)
                {
                    break;
                }
            }
        }

        public async Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            // Unlike press and move, every line sees the click, whether or not an earlier line
            // handled it.
            foreach (var line in this.Lines.ToList())
            {
                await line.OnClicked(viewer, eventArgs);
            }
        }

        /// <summary>
        /// Hover is passed on as a flag: true on enter and false on exit.
        /// </summary>
        public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => this.UpdateMouseOver(true);

        public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => this.UpdateMouseOver(false);
    }
}
