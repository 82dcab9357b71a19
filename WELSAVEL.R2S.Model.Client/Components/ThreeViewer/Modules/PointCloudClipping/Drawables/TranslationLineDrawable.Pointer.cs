/*
 * Builds the three arrow lines that move the point cloud clipping box and routes pointer events to
 * them. A mouse down on a selected line records the spherical coordinate and the box centre at
 * that moment and flags the engine as dragging. Later moves pass their spherical delta on to
 * PointerMoveAsync. Lines are drawn on the clipping layer of the given scene, and input given as
 * screen positions is ignored.
 */
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.Drawables
{
    internal partial class TranslationLineDrawable
    {
        /// <summary>
        /// The ids of the three lines, by the axis they move the clipping box along.
        /// </summary>
        internal const int XAxis = 0;
        internal const int YAxis = 1;
        internal const int ZAxis = 2;

        /// <summary>
        /// ResourceId and Id are set to the same value, so both lookups find this line.
        /// </summary>
        internal TranslationLineDrawable(PointCloudClippingEngine pointCloudClippingEngine, WELSAVEL.R2S.Core.DataTransfer.Ids.TranslationLineId resourceId, int colour, double opacity, ThreeCS.Scene targetScene, ThreeCS.Three three)
        {
            this.pointCloudClippingEngine = pointCloudClippingEngine;
            ResourceId = resourceId;
            Id = resourceId;
            Colour = colour;
            Opacity = opacity;
            TargetScene = targetScene;
            Three = three;
            Layer = Layer.PointCloudClipping;
        }

        /// <summary>
        /// The older name of <see cref="SetValues"/>.
        /// </summary>
        internal ValueTask SetPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D point1, WELSAVEL.R2S.Core.DataTransfer.Vector3D point2) => SetValues(point1, point2);

        public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => PointerClickAsync(eventArgs);

        public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => PointerLeaveAsync();

        public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => PointerUpAsync(eventArgs);

        public Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs)
        {
            // An unselected line leaves the event unhandled, so a click that only passes over it
            // still reaches the view.
            if (!Selected)
            {
                return Task.CompletedTask;
            }

            // Marking the event handled keeps the view from reacting to the mouse down that starts
            // the drag.
            eventArgs.IsHandled = true;
            dragStartSphericalCoordinate = mouseDownSphericalCoordinate;
            // Center must already be set, as it is when the box is placed by a click. A null
            // Center makes Value throw here.
            dragStartCenter = pointCloudClippingEngine.Center!.Value;
            // The engine-wide flag tells the rest of the clipping code that a drag is under way.
            pointCloudClippingEngine.IsDragActive = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The delta is the change in spherical coordinate, not in pixels, so the move is measured
        /// as an angle from the camera.
        /// </summary>
        public Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs) =>
            PointerMoveAsync(eventArgs, deltaMouseSphericalCoordinate);

        // The lines are dragged in the 3D view only, by spherical coordinate.
        public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

        public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;
    }
}
