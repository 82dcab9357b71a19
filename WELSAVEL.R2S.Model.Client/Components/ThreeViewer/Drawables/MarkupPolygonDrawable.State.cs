/*
 * Holds the state of a markup polygon in the viewer: its selection, drag, hover and highlight
 * flags, the colours and line width it draws with, and how the mouse maps to markup coordinates.
 * Mouse events from flat and spherical image viewers are routed to shared drag, pointer and select
 * handlers, with flat viewers giving normalised device positions and spherical viewers pan and
 * tilt. A right click while editing deletes the point under the cursor. Update redraws only when
 * the zoom changes, and stops once Dispose has set its flag.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System.Drawing;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables
{
    public partial class MarkupPolygonDrawable
    {
        /// <summary>
        /// Colours are 24-bit RGB values; a highlighted polygon draws its line in this colour
        /// instead of its own.
        /// </summary>
        private const int HighlightColour = 0xffd400;
        private const int MarkerColour = 0xffffff;
        private const int LockedColour = 0x808080;
        private const int MidPointColour = 0xc0c0c0;
        /// <summary>
        /// Line width when not highlighted; highlighting doubles it to 4.
        /// </summary>
        private const double DefaultLineWidth = 2;

        private readonly MarkupPolygonChangedService markupPolygonChangedService;
        /// <summary>
        /// Initial and maximum count of one, so it admits one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new(1, 1);
        private readonly List<Vector3D> midPointPositions = new();
        /// <summary>
        /// Zoom at the last redraw; it starts at 0, so the first Update with a non-zero zoom
        /// redraws unless the drawable is disposed.
        /// </summary>
        private double lastZoom;

        /// <summary>
        /// Reading this before the markup has a polygon id throws.
        /// </summary>
        public IId Id => Markup.MarkupPolygonId!.Value;

        /// <summary>
        /// The older name of <see cref="MarkupDrawableBase{T}.Markup"/>.
        /// </summary>
        public MarkupPolygon MarkupPolygon => Markup;

        public Layer Layer => Layer.Markup;

        public bool? IsSelected { get; set; }

        public bool IsDraggingActive { get; set; }

        public bool IsHighlighted { get; set; }

        public int IsMouseOverCount { get; set; }

        /// <summary>
        /// Starts true, so a new drawable treats its polygon as closed.
        /// </summary>
        public bool IsClosed { get; set; } = true;

        public bool HighlightFirstPointForClose { get; set; }

        public bool IsDisposed { get; private set; }

        public int? MouseOverPointIndex { get; set; }

        public MarkupPolygonSubType MouseOverPointType { get; set; }

        public Vector2D MouseDragPanTilt { get; set; }

        /// <summary>
        /// A polygon that leads somewhere (an asset or a tag) reacts to the mouse.
        /// </summary>
        private bool HasLinks => Markup.AssociatedAssetId != null || Markup.AssociatedTagId != null;

        /// <summary>
        /// Highlighting overrides the markup's own line colour; with neither, MarkerColour is used.
        /// </summary>
        private int LineColour => IsHighlighted ? HighlightColour : Markup.LineColour ?? MarkerColour;

        private uint? FillColour => Markup.FillColour;

        private double LineWidth => IsHighlighted ? DefaultLineWidth * 2 : DefaultLineWidth;

        /// <summary>
        /// Lightens the fill of a highlighted polygon.
        /// </summary>
        private int colourBrightness => IsHighlighted ? 0x202020 : 0;

        /// <summary>
        /// Falls back to 1 when the viewer has no view, leaving sizes unscaled.
        /// </summary>
        private double ZoomScale => MarkupEngine.Viewer.View?.GetZoomScale() ?? 1;

        public static Task<MarkupPolygonDrawable> Create(ViewerMarkupEngine markupEngine, MarkupPolygonChangedService markupPolygonChangedService, MarkupPolygon markupPolygon) =>
            CreateAsync(markupEngine, markupPolygonChangedService, markupPolygon);

        public Task SelectMarkup() => OnSelect();

        public Task Redraw() => OnUpdate();

        /// <summary>
        /// Gets the mouse position in the markup's coordinates: pan and tilt on a spherical image, the plan position on a flat one.
        /// </summary>
        public Vector2D GetMousePanTilt()
        {
            var viewer = MarkupEngine.Viewer;
            // A flat image gives its normalised device position, and a missing mouse position
            // becomes (0, 0).
            if (viewer.ActiveViewer is FlatImageViewer flatImageViewer)
            {
                return flatImageViewer.MouseOverNdcXY ?? default;
            }

            // Otherwise the spherical viewer's pan and tilt are used, and with no spherical viewer
            // or no mouse coordinate the result is (0, 0).
            var coordinate = viewer.SphericalImageViewer?.MouseSphericalCoordinate;
            return coordinate is null ? default : new Vector2D(coordinate.Value.Pan, coordinate.Value.Tilt);
        }

        private Vector3D GetMouseWorldPosition()
        {
            var viewer = MarkupEngine.Viewer;
            // Checks the same source that GetMousePanTilt reads, so a missing mouse position
            // returns Vector3D.Zero instead of projecting the (0, 0) default.
            if (viewer.ActiveViewer is FlatImageViewer flatImageViewer ? flatImageViewer.MouseOverNdcXY is null : viewer.SphericalImageViewer?.MouseSphericalCoordinate is null)
            {
                return Vector3D.Zero;
            }

            // Projects at the markup's z-index, or 0 when it has none.
            return MarkupEngine.GetCoordsFromPanAndTilt(GetMousePanTilt(), Markup.ZIndex ?? 0);
        }

        /// <summary>
        /// Mid-point markers (to add a point) are shown on an unlocked polygon.
        /// </summary>
        private bool ShouldDrawCurrentMidPoint(int pointIndex) => !Markup.IsLocked && pointIndex > 0;

        private Task HandleMouseDown(Vector2D position, PointerInteractionEventArgs eventArgs) => OnDragStart(eventArgs);

        /// <summary>
        /// A right click on a point of a selected polygon being edited deletes that point.
        /// </summary>
        public async Task OnMouseRightClick(ImageViewerBase imageViewer, PointerInteractionEventArgs eventArgs)
        {
            // Applies only in edit mode, to an unlocked polygon whose IsSelected is true; null
            // does not count as selected.
            if (MarkupEngine.IsInEditMode && IsSelected == true && !Markup.IsLocked)
            {
                // Finds the point under the cursor first, since MouseOverPointType and
                // MouseOverPointIndex are read right after.
                await FindNearestMouseOverPoint(MarkupEngine.Viewer);
                // Only a point-type hit with a known index is deleted.
                if (MouseOverPointType == MarkupPolygonSubType.Point && MouseOverPointIndex != null)
                {
                    await DeleteCurrentPoint();
                    // The event is marked handled only after a deletion; any other right click
                    // passes on.
                    eventArgs.IsHandled = true;
                }
            }
        }

        public Task OnMouseMove(FlatImageViewer flatImageViewer, PointerInteractionEventArgs eventArgs) => OnDrag(eventArgs);

        public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnDragEnd(eventArgs, viewer);

        public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnPointerMove(eventArgs, viewer);

        public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnPointerLeave(eventArgs, viewer);

        public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) =>
            OnPointerDrag(eventArgs, new Vector2D(mouseDownNdcPosition.X, mouseDownNdcPosition.Y), default);

        public Task OnMouseDown(WELSAVEL.R2S.Mathematics.SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
            OnPointerDown(eventArgs, mouseDownSphericalCoordinate);

        public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => OnDrag(eventArgs);

        /// <summary>
        /// The change in pan and tilt becomes the drag vector.
        /// </summary>
        public Task OnMouseMove(WELSAVEL.R2S.Mathematics.SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
            OnPointerDrag(eventArgs, new Vector2D(deltaMouseSphericalCoordinate.Pan, deltaMouseSphericalCoordinate.Tilt));

        /// <summary>
        /// Redraws the polygon when the zoom has changed, as its markers keep their size on screen.
        /// </summary>
        public async Task Update(IView view, SimulationTime time)
        {
            // Exits when disposed or when the zoom equals the zoom of the last redraw.
            if (IsDisposed || lastZoom == view.Zoom)
            {
                return;
            }

            // The zoom is stored before awaiting the redraw, so a second Update at the same zoom
            // during the redraw does not start another.
            lastZoom = view.Zoom;
            await Redraw();
        }

        public void Dispose()
        {
            // Only sets the flag, which Update checks to stop redrawing.
            IsDisposed = true;
        }
    }

    internal static class Vector3DDistanceExtensions
    {
        /// <summary>
        /// The older name of <see cref="Vector3D.Distance"/>.
        /// </summary>
        public static double DistanceTo(this Vector3D from, Vector3D to) => Vector3D.Distance(from, to);
    }
}
