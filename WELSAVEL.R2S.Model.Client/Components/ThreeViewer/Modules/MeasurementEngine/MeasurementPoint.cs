/*
 * Represents a single measured point that is placed in up to two steps. The first Draw call
 * creates a lower marker and label; the second creates an upper marker and labels, and for
 * projections it sets Position by intersecting the two pan/tilt directions. Markers and labels are
 * 2D drawables for plan measurements and 3D ones otherwise. The pointer handlers run a drag: mouse
 * down records a start value, each drag event moves the lower marker through UpdatePosition and
 * then redraws and rebuilds the labels, and mouse up clears the start value. Colour and opacity
 * are derived from the highlight, hover and selection flags and are applied in Redraw, and the
 * shared MeasurementService is notified after most state changes.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using ThreeCS;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Telerik.Blazor;
using Vector2D = WELSAVEL.R2S.Core.DataTransfer.Vector2D;
using Vector3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;
using System.Numerics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class MeasurementPoint : IMeasurement, IPhotogrammetryMeasurement, IPointerInteractive
    {
        /// <summary>
        /// The viewer captured at construction. Handlers reach PointDragEngine,
        /// ViewerMeasurementEngine and the sub-viewers through this field rather than through their
        /// viewer parameter.
        /// </summary>
        private readonly ThreeViewer viewer;
        private readonly MeasurementService measurementService;
        /// <summary>
        /// Drag start set by the IViewer mouse-down overload. OnLeftMouseDrag(IViewer) only acts
        /// while this is non-null.
        /// </summary>
        private Vector3D? dragStartMouseDownPosition;
        /// <summary>
        /// Drag start in normalised device coordinates, set by the ThreeViewer mouse-down overload.
        /// The flat-image drag only acts while this is non-null. A non-null value in either field
        /// means a drag is in progress.
        /// </summary>
        private Vector2? dragStartMouseDownNdcPosition;

#pragma warning disable CS8618
        /// <summary>
        /// Resolves the shared MeasurementService from the locator and gives each new point a fresh
        /// Guid-based id.
        /// </summary>
        public MeasurementPoint(ThreeViewer viewer)
        {
            this.viewer = viewer;
            this.measurementService = Locator.Resolve<MeasurementService>();
            this.Id = new BasicId(Guid.NewGuid());
        }


        public bool IsMultiPointMeasurement => false;

        public bool IsProjection { get; set; }

        public bool IsSelected { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsPlanMeasurement { get; set; }
        
        public bool IsMouseOver { get; set; }

        /// <summary>
        /// Becomes true as soon as the first Draw call has stored the lower point.
        /// </summary>
        public bool PrimaryMeasurementPointsComplete => LowerMeasurementPoint.HasValue;

        public bool MeasurementPointsComplete => IsComplete;

        public string DisplayText =>
            $"{MeasurementEngineHelpers.GetClosestStringRepresentation(viewer.FlatImageViewer is not null, Position, this.IsProjection)}";

        public IId Id { get; set; }

        public Vector3D Position { get; set; }

        internal Vector3D? LowerMeasurementPoint { get; private set; }
        internal Vector2D? LowerMeasurementPanAndTilt { get; private set; }
        internal Vector3D? UpperMeasurementPoint { get; private set; }
        internal Vector2D? UpperMeasurementPanAndTilt { get; private set; }
        internal MeasurementPointMarkerDrawable? LowerMarker { get; private set; }
        internal MeasurementPointMarkerDrawable? UpperMarker { get; private set; }
        internal MeasurementLabelDrawable? LowerLabel { get; private set; }
        internal MeasurementLabelDrawable? UpperLabel { get; private set; }

        /// <summary>
        /// Reads LowerMarker directly, so it is only usable once Draw has created the lower marker.
        /// </summary>
        public int HighlightColour => LowerMarker.Colour;

        public int ActionColour => (UpperMarker ?? LowerMarker).Colour;

        /// <summary>
        /// Priority is highlighted, then hovered, then selected, then default. For example, a
        /// hovered but not highlighted point with both markers takes the upper marker's colour. A
        /// selected point that is not hovered takes the lower marker's colour.
        /// </summary>
        public int CurrentColour => IsHighlighted ? HighlightColour : 
            IsMouseOver ? ActionColour : IsMouseOver ? HighlightColour : IsSelected ? LowerMarker.Colour : (UpperMarker ?? LowerMarker).Colour;

        /// <summary>
        /// Highlighted or hovered points are drawn fully opaque. A selected point uses the lower
        /// marker's opacity, and any other point uses the upper marker's opacity, or the lower
        /// marker's when there is no upper marker.
        /// </summary>
        public double CurrentOpacity =>
            IsHighlighted ? 1 : IsMouseOver ? 1 : IsMouseOver ? 0.4 : IsSelected ? LowerMarker.Opacity : (UpperMarker ?? LowerMarker).Opacity ;


        public bool IsHighlighted { get; set; }

        /// <summary>
        /// True only in the gap between the first and second placements.
        /// </summary>
        public bool IsOnlyLowerMeasurementComplete => LowerMeasurementPoint.HasValue && !UpperMeasurementPoint.HasValue;

        public bool HasUpperMeasurementStarted => UpperMeasurementPoint.HasValue && !LowerMeasurementPoint.HasValue;

        /// <summary>
        /// Plan measurements are complete with the lower point alone; every other measurement also
        /// needs the upper point.
        /// </summary>
        public bool IsComplete => LowerMeasurementPoint.HasValue && (IsPlanMeasurement || UpperMeasurementPoint.HasValue);

        public bool HasErrors { get; set; }

        public string? ErrorMessage { get; set; }

        /// <summary>
        /// Plan measurements go to Plan2DLine. Otherwise, normalised layers force Sprites, and
        /// without them the extended scene selects UpperWorldSprites over Sprites.
        /// </summary>
        public Layer Layer => IsPlanMeasurement ? Layer.Plan2DLine : MeasurementConfiguration.NormalisedMeasurementLayers
            ? Layer.Sprites : WorldPositionHelpers.IsInExtendedScene(viewer)
                ? Layer.UpperWorldSprites : Layer.Sprites;


        /// <summary>
        /// Each call fills the next empty slot: the first creates the lower marker and the second
        /// the upper marker. Once both exist, further calls change nothing.
        /// </summary>
        public async ValueTask Draw(ThreeViewer viewer, Scene scene, Vector3D position, Vector3D displayPosition, SphericalCoordinate coordinate)
        {
            if (LowerMarker is null)
            {
                // The stored point and pan/tilt are read back from the marker after SetPosition,
                // so they hold the values the marker computed rather than the raw argument.
                LowerMarker = await CreatePointMarker(viewer, Layer.UpperWorldSprites, 1);
                await viewer.Scene.Add(LowerMarker, scene);
                LowerMarker.SetPosition(viewer, position, displayPosition, coordinate);
                LowerMeasurementPoint = LowerMarker.Position;
                LowerMeasurementPanAndTilt = LowerMarker.PanAndTilt;

                // For projections no label is made and Position is not set here, because Position
                // is only derived once the second direction is known.
                if (!IsProjection)
                {
                    LowerLabel = await CreatePointLabelDrawable(viewer, Layer.UpperWorldSprites, DisplayText);
                    await LowerLabel.SetPosition(viewer, LowerMarker.Position);
                    this.Position = position;

                }


                viewer.RequestRedraw();
                measurementService.NotifyMeasurementChanged();
            }
            else if(UpperMarker is null)
            {
                // The upper marker uses WorldSprites, while the lower marker uses
                // UpperWorldSprites.
                UpperMarker = await CreatePointMarker(viewer, Layer.WorldSprites, 1);
                await viewer.Scene.Add(UpperMarker, scene);
                UpperMarker.SetPosition(viewer, position, displayPosition, coordinate);
                UpperMeasurementPoint = UpperMarker.Position;
                UpperMeasurementPanAndTilt = UpperMarker.PanAndTilt;

                UpperLabel = await CreatePointLabelDrawable(viewer, Layer.WorldSprites, DisplayText);
                await UpperLabel.SetPosition(viewer, position);

                // Building the lower label here also covers projections, for which the first step
                // created no label.
                LowerLabel = await CreatePointLabelDrawable(viewer, Layer.UpperWorldSprites, DisplayText);
                await LowerLabel.SetPosition(viewer, LowerMarker.Position);

                if (IsProjection)
                {
                    // Derives a range from the two pan/tilt directions and the asset's height
                    // offset. It then passes that range, the view position, the lower direction
                    // and the reference angle to GetIntersectingPoint to produce the projected
                    // Position.
                    var distanceInMetres = MeasurementHelper.GetDistanceToIntersectingPoint(LowerMeasurementPanAndTilt.Value, UpperMeasurementPanAndTilt.Value, viewer.Asset.HeightOffset.Value);
                    // Falls back to a zero reference angle when the spherical viewer has no asset
                    // view.
                    var referenceAngle = viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
                    Position = MeasurementHelper.GetIntersectingPoint(viewer.View.Position, LowerMeasurementPanAndTilt.Value, referenceAngle, distanceInMetres);
                }

                viewer.RequestRedraw();
                measurementService.NotifyMeasurementChanged();
            }
        }

        /// <summary>
        /// Removes whichever drawables exist from the given scene. The properties keep their
        /// references, so a later Draw still sees LowerMarker as set and will not recreate it.
        /// </summary>
        public async Task Remove(ThreeViewer viewer, Scene scene)
        {
            if (LowerMarker is not null)
            {
                await viewer.Scene.Remove(LowerMarker, scene);
            }

            if (UpperMarker is not null)
            {
                await viewer.Scene.Remove(UpperMarker, scene);
            }

            if (LowerLabel is not null)
            {
                await viewer.Scene.Remove(LowerLabel, scene);
            }

            if (UpperLabel is not null)
            {
                await viewer.Scene.Remove(UpperLabel, scene);
            }
        }


        /// <summary>
        /// Both label kinds are created with the same 0.15 argument; only the plan flag chooses
        /// between the 2D and 3D types.
        /// </summary>
        private async Task<MeasurementLabelDrawable> CreatePointLabelDrawable(ThreeViewer viewer, Layer layer, string text)
        {
            if (IsPlanMeasurement)
            {
                return await MeasurementPointLabel2DDrawable.CreateMeasurementPointLabelDrawableAsync(this, viewer, layer, text, 0.15);
            }

            return await MeasurementPointLabel3DDrawable.CreateMeasurementPointLabelDrawableAsync(this, viewer, layer, text, 0.15);
        }

        /// <summary>
        /// The plan flag chooses 2D or 3D markers, and the projection flag and marker number are
        /// passed straight through.
        /// </summary>
        private async Task<MeasurementPointMarkerDrawable> CreatePointMarker(ThreeViewer viewer, Layer layer, int markerNumber)
        {
            if (IsPlanMeasurement)
            {
                return await MeasurementPointMarker2DDrawable.CreateMarkerAsync(this, viewer, viewer.Three, viewer.Scene, layer, IsProjection, markerNumber);
            }

            return await MeasurementPointMarker3DDrawable.CreateMarkerAsync(this, viewer, viewer.Three, viewer.Scene, layer, IsProjection, markerNumber);
        }

        /// <summary>
        /// Labels are rebuilt rather than edited in place. Each old label is removed from both the
        /// image scene and the 2D overlay scene, since this method does not know which one holds
        /// it. LowerMarker must already exist. An upper label is always created at Position, even
        /// when no upper marker exists.
        /// </summary>
        public async Task UpdateLabelText(ThreeViewer viewer)
        {
            if (LowerLabel is not null)
            {
                await viewer.Scene.Remove(LowerLabel, viewer.Scene.ImageScene);
                await viewer.Scene.Remove(LowerLabel, viewer.Scene.Overlay2DScene);
            }
            LowerLabel = await CreatePointLabelDrawable(viewer, Layer.UpperWorldSprites, DisplayText);
            await LowerLabel.SetPosition(viewer, LowerMarker.Position);

            if (UpperLabel is not null)
            {
                await viewer.Scene.Remove(UpperLabel, viewer.Scene.ImageScene);
                await viewer.Scene.Remove(UpperLabel, viewer.Scene.Overlay2DScene);
            }

            UpperLabel = await CreatePointLabelDrawable(viewer, Layer.WorldSprites, DisplayText);
            await UpperLabel.SetPosition(viewer, Position);
        }

        /// <summary>
        /// Saved data must hold exactly one position and one display position. A wrong count throws
        /// with the count in the message, but an empty list already fails at the index access
        /// before that check runs.
        /// </summary>
        public async ValueTask Hydrate(ThreeViewer viewer, Scene scene, IList<Vector3D> savedPositions, IList<Vector3D> savedDisplayPositions)
        {
            var saveVector = savedPositions[0];
            var displayPosition = savedDisplayPositions[0];
            if (savedPositions.Count != 1)
            {
                throw new InvalidOperationException("Failed to load line measurement, expected 1 but got - " + savedPositions.Count);
            }

            // The spherical coordinate is rebuilt from the saved vector and normalised before the
            // point is re-added, then the markers are redrawn with their current colours.
            var coordinate = SphericalCoordinate.FromVector3D(saveVector);

            await AddPoint(viewer, saveVector, displayPosition, coordinate.Normalize(), scene);
            await Redraw(viewer);
        }

        /// <summary>
        /// Ends a drag only for a selected point that actually recorded a drag start. It marks the
        /// event handled so other handlers ignore it, then clears both start values.
        /// </summary>
        public async Task OnLeftMouseUp(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            if (!IsSelected)
            {
                return;
            }

            if (dragStartMouseDownNdcPosition == null && dragStartMouseDownPosition == null)
            {
                return;
            }

            eventArgs.IsHandled = true;
            dragStartMouseDownPosition = null;
            dragStartMouseDownNdcPosition = null;
            await OnExit(viewer, null);
        }


        /// <summary>
        /// An unselected point only redraws to show hover colours. A selected point that is not
        /// being dragged also gets the grab cursor and a highlight.
        /// </summary>
        public async Task OnMouseEnter(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            IsMouseOver = true;
            measurementService?.NotifyMeasurementChanged();

            if (!IsSelected)
            {
                await Redraw(viewer);
                return;
            }

            if(dragStartMouseDownNdcPosition == null && dragStartMouseDownPosition == null) 
            {
                await viewer.SetCursor("grab");
                HighlightPoint();
                await Redraw(viewer);
            }
        }

        /// <summary>
        /// Mirrors OnMouseEnter. During a drag the highlight and cursor are left alone, so the
        /// point stays highlighted while the pointer runs ahead of it.
        /// </summary>
        public async Task OnMouseOut(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            IsMouseOver = false;
            measurementService?.NotifyMeasurementChanged();

            if (!IsSelected) 
            {
                await Redraw(viewer);
                return;
            }
            if (dragStartMouseDownNdcPosition == null && dragStartMouseDownPosition == null)
            {
                IsHighlighted = false;
                await viewer.SetCursor("default");
                await Redraw(viewer);
            }            
        }

        /// <summary>
        /// Starts a world-space drag only when the point is selected and the viewer has a
        /// measurement engine. The current Position is recorded as the start and passed to the drag
        /// engine, if there is one.
        /// </summary>
        public async Task OnLeftMouseDown(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            if (!IsSelected)
            {
                return;
            }

            if (this.viewer.ViewerMeasurementEngine == null)
            {
                return;
            }

            eventArgs.IsHandled = true;
#pragma warning disable CS8629 // Nullable value type may be null.
            dragStartMouseDownPosition = Position;
#pragma warning restore CS8629 // Nullable value type may be null.
            IsMouseOver = true;

            if(this.viewer.PointDragEngine != null)
            {
                await this.viewer.PointDragEngine.StartPointDragging(dragStartMouseDownPosition);
            }
            
        }

        /// <summary>
        /// The NDC variant, used for flat images. It has no measurement-engine check and hands
        /// Position to the drag engine.
        /// </summary>
        public async Task OnLeftMouseDown(ThreeViewer viewer, PointerInteractionEventArgs eventArgs, Vector2 mouseDownNdcPosition)
        {
            if (!IsSelected)
            {
                return;
            }

            eventArgs.IsHandled = true;
            dragStartMouseDownNdcPosition = mouseDownNdcPosition;
            IsMouseOver = true;

            if (this.viewer.PointDragEngine != null)
            {
                await this.viewer.PointDragEngine.StartPointDragging(Position);
            }
        }

        /// <summary>
        /// The new position comes from the point-cloud hit under the spherical viewer's mouse NDC.
        /// With the photogrammetry method no lookup is made, so pointOfDrag stays null and the drag
        /// does nothing. A drag with no hit also returns without marking the event handled.
        /// </summary>
        public async Task OnLeftMouseDrag(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            if (IsSelected && dragStartMouseDownPosition != null)
            {
                HighlightPoint();

                Vector3D? pointOfDrag = null;

                if (this.viewer.ViewerMeasurementEngine.GetMeasurementMethod() is not PhotogrammetryMeasurementMethod)
                {
                    var mouseOverPosition = await this.viewer.PointCloudViewer.GetPointPositionOfMouseOver(this.viewer.SphericalImageViewer.MouseNdcPosition.Value);
                    pointOfDrag = mouseOverPosition?.Position?.ToVector3D();
                }
                if(pointOfDrag == null)
                {
                    return;
                }

                await this.viewer.SetCursor("grabbing");

                // Only the lower marker and label move; any upper marker keeps its position.
                await UpdatePosition(this.viewer.SphericalImageViewer, pointOfDrag.Value);

                if(this.viewer.PointDragEngine != null)
                {
                    // Keeps the drag engine's starting position in step with each drag step.
                    this.viewer.PointDragEngine.SetStartingPosition(pointOfDrag);
                }
                
                await Redraw(this.viewer);
                await UpdateLabelText(this.viewer);

                eventArgs.IsHandled = true;
            }
        }

        public async Task OnMouseMove(IViewer viewer, PointerInteractionEventArgs eventArgs)
        {
            await OnMouseMove(this.viewer.FlatImageViewer, eventArgs);
        }


        /// <summary>
        /// Needs a mouse position on the flat image. Without one the method returns after
        /// highlighting, leaving the event unhandled.
        /// </summary>
        public async Task OnLeftMouseDrag(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs)
        {
            if (IsSelected && dragStartMouseDownNdcPosition != null)
            {
                HighlightPoint();

#pragma warning disable CS8629 // Nullable value type may be null.
                if (flatImageViewer.MouseOverPosition is null)
                {
                    return;
                }

                await flatImageViewer.Viewer.SetCursor("grabbing");

                await UpdatePosition(flatImageViewer, flatImageViewer.MouseOverPosition.Value);

                if(viewer.PointDragEngine != null)
                {
                    viewer.PointDragEngine.SetNdcPositionAfterDrag(flatImageViewer.MouseOverNdcXY);
                }
                
                await Redraw(flatImageViewer.Viewer);
                await UpdateLabelText(flatImageViewer.Viewer);
                measurementService.NotifyMeasurementChanged();
                eventArgs.IsHandled = true;
            }
        }


        /// <summary>
        /// Both markers receive the same computed colour and opacity, so with two markers the state
        /// flags decide a single shared appearance.
        /// </summary>
        public async Task Redraw(IViewer viewer)
        {
            if (LowerMarker is not null)
            {
                LowerMarker.UpdateColour(CurrentOpacity, CurrentColour);
                await LowerMarker.Redraw();
            }

            if (UpperMarker is not null)
            {
                UpperMarker.UpdateColour(CurrentOpacity, CurrentColour);
                await UpperMarker.Redraw();
            }
        }

        /// <summary>
        /// For the spherical viewer the world position also serves as the display position.
        /// LowerMarker and LowerLabel must already exist.
        /// </summary>
        public async Task UpdatePosition(SphericalImageViewer sphericalImageViewer, Vector3D position)
        {
            var coordinate = SphericalCoordinate.FromVector3D(position);

            LowerMarker.SetPosition(sphericalImageViewer.Viewer, position, position, coordinate.Normalize());
            LowerMeasurementPoint = position;
            this.Position = position;
            await LowerLabel.SetPosition(sphericalImageViewer.Viewer, position);
            measurementService.NotifyMeasurementChanged();
        }

        public async Task UpdatePosition(FlatImageViewer flatImageViewer, Vector3D position)
        {
            var coordinate = SphericalCoordinate.FromVector3D(position);
            // Converts the plan position to NDC for display, falling back to the world position
            // when the conversion returns null.
            var ndc = PlanCoordinateHelpers.ConvertPlanXYZToNDC(flatImageViewer, position) ?? position;

            LowerMarker.SetPosition(flatImageViewer.Viewer, position, ndc, coordinate.Normalize());
            LowerMeasurementPoint = position;
            this.Position = position;
            await LowerLabel.SetPosition(flatImageViewer.Viewer, position);
            measurementService.NotifyMeasurementChanged();
        }
#pragma warning restore CS8618 // Non-nullable field must contain a value when exiting constructor. 
    }
}
