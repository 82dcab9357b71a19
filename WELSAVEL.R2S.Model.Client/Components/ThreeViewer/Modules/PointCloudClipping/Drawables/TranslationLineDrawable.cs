/*
 * Draws a thin cylinder between two points as a handle for moving the point cloud clipping box,
 * and shifts the box while the user drags it. SetValues and Redraw remove any existing mesh,
 * rebuild it through DrawLine and GetCylinderBetweenPoints, tag it for pointer picking and add it
 * back to TargetScene. Clicking selects the handle and redraws it at full opacity. While the
 * engine's IsDragActive is set and a drag start coordinate exists, pointer moves offset the
 * engine's Center along the one axis chosen by ResourceId.Value, measured from dragStartCenter.
 * Releasing the pointer ends the drag and clears the selection.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreeCS;

using Layer = WELSAVEL.R2S.R2SViewer.Core.Layer;
using PointerInteractiveIdentifier = WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.Drawables
{
    internal partial class TranslationLineDrawable : IDrawable, IPointerInteractive
    {
        private readonly PointCloudClippingEngine pointCloudClippingEngine;
        private Mesh? line;
        /// <summary>
        /// Guards AddToThreeScene so the same mesh is not added to the scene twice.
        /// </summary>
        private bool isAddedToScene;
        private Vector3D dragStartCenter;
        private SphericalCoordinate? dragStartSphericalCoordinate;

        internal TranslationLineId ResourceId { get; private set; }
        internal Vector3D? Point1 { get; private set; }
        internal Vector3D? Point2 { get; private set; }
        internal int Colour { get; private set; }
        internal double Opacity { get; private set; }
        internal bool Selected { get; set; }
        internal Scene TargetScene { get; }
        internal Three Three { get; }

        public Layer Layer { get; }

        public IId Id { get; }

        public async Task AddToThreeScene(Scene targetScene)
        {
            if (isAddedToScene)
            {
                return;
            }

            // The mesh must already exist, so DrawLine has to run before the first add.
            await targetScene.Add(line!);

            isAddedToScene = true;
        }

        public async Task PointerClickAsync(PointerInteractionEventArgs eventArgs)
        {
            // Clicks that arrive during a drag are ignored so they cannot change the selection
            // mid-drag.
            if (pointCloudClippingEngine.IsDragActive)
            {
                return;
            }

            eventArgs.IsHandled = true;

            // Other selections are cleared before this handle is marked, and the redraw then
            // applies the selected opacity.
            await pointCloudClippingEngine.ClearSelected();

            Selected = true;
            await Redraw();
        }

        public async Task PointerMoveAsync(PointerInteractionEventArgs eventArgs, SphericalCoordinate deltaMouseSphericalCoordinate)
        {
            // Moves are ignored unless a drag is active and a start coordinate is stored, so a
            // plain hover never moves the box.
            if (pointCloudClippingEngine.IsDragActive == false || dragStartSphericalCoordinate == null)
            {
                return;
            }

            eventArgs.IsHandled = true;

            var startSphericalVector = dragStartSphericalCoordinate.Value.ToVector3D();
            var mouseSphericalVector = deltaMouseSphericalCoordinate.ToVector3D();

            var distance = Vector3D.Distance(startSphericalVector, mouseSphericalVector);

            // The move scales with how far the pointer has travelled in spherical terms. For
            // example, a distance of 0.1 with DefaultDistanceModifier 1 gives 0.1 × 2 × 2.5 = 0.5.
            var distanceModifier = (distance * (pointCloudClippingEngine.DefaultDistanceModifier + 1) * 2.5);

            var direction = mouseSphericalVector - startSphericalVector;

            // Multiplying by the box's mean dimension makes the same pointer motion move a large
            // box further than a small one.
            var averageSize = (pointCloudClippingEngine.Width + pointCloudClippingEngine.Depth + pointCloudClippingEngine.Height) / 3;

            switch (this.ResourceId.Value)
            {
                case XAxis:
                    // Only the dragged axis starts from dragStartCenter, and the other two keep
                    // the current Center. The X case adds the offset, while the Y and Z cases
                    // subtract it.
                    pointCloudClippingEngine.Center = new Vector3D(this.dragStartCenter.X + (direction.X * distanceModifier * averageSize), pointCloudClippingEngine.Center!.Value.Y, pointCloudClippingEngine.Center!.Value.Z);
                    break;

                case YAxis:
                    pointCloudClippingEngine.Center = new Vector3D(pointCloudClippingEngine.Center!.Value.X, this.dragStartCenter.Y - (direction.Y * distanceModifier * averageSize), pointCloudClippingEngine.Center!.Value.Z);
                    break;

                case ZAxis:
                    pointCloudClippingEngine.Center = new Vector3D(pointCloudClippingEngine.Center!.Value.X, pointCloudClippingEngine.Center!.Value.Y, this.dragStartCenter.Z - (direction.Z * distanceModifier * averageSize));
                    break;
            }

            await Task.CompletedTask;
        }

        public async Task PointerUpAsync(PointerInteractionEventArgs eventArgs)
        {
            eventArgs.IsHandled = true;

            // Set the stored SphericalCoordinate to null so we know that the mouse was up the last time PointerMove was called
            pointCloudClippingEngine.IsDragActive = false;
            // The drag flag is cleared before any await, so moves that arrive later are ignored.
            dragStartSphericalCoordinate = null;

            await pointCloudClippingEngine.ClearSelected();
            pointCloudClippingEngine.MoveCameraToPosition(500);
        }

        public async Task PointerLeaveAsync()
        {
            // During a drag, leaving the handle does not clear the selection, so the handle stays
            // highlighted until the pointer is released.
            if (pointCloudClippingEngine.IsDragActive)
            {
                return;
            }

            await pointCloudClippingEngine.ClearSelected();
        }

        internal async ValueTask SetValues(
            Vector3D point1,
            Vector3D point2)
        {
            // A mesh from an earlier draw is removed first so the rebuilt one replaces it rather
            // than adding a second.
            if (line != null)
            {
                await this.RemoveFromThreeScene(this.TargetScene);
            }

            this.Point1 = point1;
            this.Point2 = point2;

            await this.DrawLine();
            await this.AddToThreeScene(this.TargetScene);
        }

        public async Task RemoveFromThreeScene(Scene scene)
        {
            // The added flag is not checked here, so callers only call this once a mesh exists.
            await scene.Remove(line!);
            isAddedToScene = false;
        }

        internal async Task DrawLine()
        {
            line = await GetCylinderBetweenPoints(this.Colour, this.Opacity, this.Point1!.Value, this.Point2!.Value, 0);

            // Attaching this identifier to the mesh is what lets pointer picking route events back
            // to this drawable.
            var identifier = new PointerInteractiveIdentifier(ResourceId, Layer.PointCloudClipping, nameof(TranslationLineDrawable), null, "", null, null);
            await Three.SetAsync(line!.Reference, "pointerInteractiveIdentifier", identifier);
        }

        internal async Task Redraw()
        {
            if (line != null)
            {
                await RemoveFromThreeScene(this.TargetScene);
            }

            await DrawLine();
            await AddToThreeScene(this.TargetScene);
        }

        private async Task<Mesh> GetCylinderBetweenPoints(
            int colour,
            double opacity,
            Vector3D point1,
            Vector3D point2,
            double heightPadding)
        {
            var material = await MeshBasicMaterial.CreateAsync(
                this.Three,
                colour,
                depthTest: true,
                opacity: Selected ? 1 : opacity);

            // The radius is one hundredth of the box's mean size, so 300, 300 and 300 give a
            // radius of 3.
            var radius = ((pointCloudClippingEngine.Width + pointCloudClippingEngine.Depth + pointCloudClippingEngine.Height) / 3) / 100;
            // The padding shortens the cylinder at both ends. DrawLine passes 0, so the cylinder
            // spans the full distance between the points.
            var height = Vector3D.Distance(point1, point2) - (heightPadding * 2);
            var geometry = await CylinderGeometry.CreateAsync(this.Three, radius, radius, height, 8, 1, true);

            var line = await Mesh.CreateAsync(this.Three, geometry, material);

            var dir = Vector3D.Normalize(point2 - point1);

            // When the two points coincide, normalising yields non-finite values, and the mesh is
            // returned unrotated and unpositioned.
            if (!double.IsFinite(dir.X))
            {
                return line;
            }

            var coord = SphericalCoordinate.FromVector3D(dir);
            // These angles, applied in ZXY order, turn the cylinder's own axis to point along the
            // direction from point1 to point2.
            var deltaMousePanPitchRoll = new Vector3D(coord.Tilt, (Math.PI / 2), -coord.Pan);

            await line.SetRotation(deltaMousePanPitchRoll, "ZXY");

            // The geometry is centred on its origin, so placing it at the midpoint makes it run
            // from point1 to point2.
            var position = (point1 + point2) / 2;

            line!.SetPosition(position);

            return line;
        }
    }
}
