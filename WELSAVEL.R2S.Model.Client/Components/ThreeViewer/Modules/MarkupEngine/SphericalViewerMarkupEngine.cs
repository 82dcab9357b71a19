using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine
{
    /// <summary>
    /// Spherical multimedia markup engine.
    /// </summary>
    internal class SphericalViewerMarkupEngine(ThreeViewer viewer, IAsyncLocalStorageManager localStorageManager) : ViewerMarkupEngine(viewer, localStorageManager)
    {
        private double coi;

        /// <inheritdoc/>
        public override ThreeCS.Scene TargetScene => Viewer.Scene.ImageScene;


        /// <inheritdoc/>
        public override double DrawDistance
        {
            get
            {
                // Calculate the spherical distance from target to origin
                return (Viewer.WindowInfo.Width * -150) //default distance to sphere radius
                    - Viewer.WindowInfo.Width * Viewer.WindowInfo.Height * Viewer.View.Zoom * 1.7 //minus zoom
                    - Vector3D.Distance(Viewer.View.Position, Vector3D.Zero);
            }

            // The distance is derived, so a set value is ignored.
            set
            {
                //Do nothing
            }
        }

        /// <inheritdoc/>
        public override double FontScale
        {
            get
            {
                //Depth 0-100; 0 close-big font        100 far -small font
                return coi * (Viewer.WindowInfo.Height * 0.0007);//little bit bigger as normal due visibility when zoomed
            }
        }

        /// <inheritdoc/>
        public override double MarkerSize
        {
            get
            {
                return LabelScaleProtection(coi * Viewer.WindowInfo.Width * 0.03527777777);
            }
        }

        /// <inheritdoc/>
        public override Vector3D GetCoordsFromPanAndTilt(Vector2D panAndTilt, float? zIndex)
        {
            // Markups lie just inside the image sphere; a higher z-index is a little nearer, so it is drawn over the others.
            var radius = 1 - ((zIndex ?? 0) * 0.001);
            return Viewer.View.Position + new WELSAVEL.R2S.Mathematics.SphericalCoordinate(panAndTilt.X, panAndTilt.Y, radius).ToVector3D();
        }

        /// <inheritdoc/>
        internal override Vector3D[] RotateShapeToFlatOnZValue(Vector3D[] points)
        {
            // Turns the points about the view position so that their middle direction becomes +Z; a small patch of the
            // sphere then lies (nearly) flat on a Z value.
            var centre = new Vector3D(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z)) - Viewer.View.Position;
            var length = Math.Sqrt(centre.X * centre.X + centre.Y * centre.Y + centre.Z * centre.Z);
            // When the points average to the view position there is no direction to turn towards,
            // so the points are returned as given.
            if (length == 0)
            {
                return points;
            }

            var n = centre / length;
            // The length of this axis is the sine of the angle between n and +Z, and n.Z is its
            // cosine.
            var axis = new Vector3D(n.Y, -n.X, 0); // n x (0, 0, 1)
            var sin = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y);
            var cos = n.Z;
            // With no usable axis the rotation is undefined, so the result is handled apart from
            // the rest.
            if (sin < 1e-9)
            {
                // Already along Z, or straight opposite it (then a half turn about X).
                return points.Select(p => p - Viewer.View.Position).Select(v => cos > 0 ? v : new Vector3D(v.X, -v.Y, -v.Z)).ToArray();
            }

            // Rodrigues' rotation needs a unit axis.
            var k = axis / sin;
            return points.Select(p =>
            {
                var v = p - Viewer.View.Position;
                var kv = new Vector3D(k.Y * v.Z - k.Z * v.Y, k.Z * v.X - k.X * v.Z, k.X * v.Y - k.Y * v.X);
                var kDotV = k.X * v.X + k.Y * v.Y + k.Z * v.Z;
                // The result is v·cos + (k×v)·sin + k·(k·v)(1−cos), relative to the view position.
                return v * cos + kv * sin + k * (kDotV * (1 - cos));
            }).ToArray();
        }

        /// <inheritdoc/>
        internal override async Task TransformTextMesh(ThreeCS.Mesh labelMesh)
        {
            await labelMesh.LookAt(Viewer.View.Position);
        }

        private protected override async Task DrawLabelNameAsync(
            ThreeCS.Mesh labelMesh,
            Vector3D? position = null,
            Vector3D? centerPosition = null,
            LabelDTO? labelDTO = null)
        {

            // Labels face the perspective camera's current position. The position arguments are
            // ignored, so the label is not moved here.
            var cameraPosition = await ((IR2SCamera)Viewer.Scene.Perspective3DCamera).GetPosition();

            await labelMesh.LookAt(cameraPosition);
        }
    }
}
