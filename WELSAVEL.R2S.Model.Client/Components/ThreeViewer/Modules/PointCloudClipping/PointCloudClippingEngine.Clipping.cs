using System;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.Drawables;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping
{
    public partial class PointCloudClippingEngine
    {
        /// <summary>
        /// The size (in metres) of a new clipping box.
        /// </summary>
        private const double DefaultBoxSize = 2;

        /// <summary>
        /// The point clicked becomes the centre of the clipping box; the view then turns to the box.
        /// </summary>
        private async void Viewer_Clicked(object sender, ViewerClickedEventArgs e)
        {
            // A click that yields no point is ignored, and the click handler stays attached.
            if (e.Position is not Vector3D position)
            {
                return;
            }

            // The view and render settings are saved here so that DisableClippingMode can restore
            // them.
            this.previousPosition = this.viewer.View.Position;
            this.previousYaw = this.viewer.View.Yaw;
            this.previousPitch = this.viewer.View.Pitch;
            this.previousZoom = this.viewer.View.Zoom;
            this.previousViewDistance = this.viewer.GlobalVisualSettings.PointCloudRenderDistance;
            this.previousMinNodeSize = this.viewer.GlobalVisualSettings.PointCloudViewerSettings.MinNodeSize;

            this.Center = position;
            // A size the box already has is kept; only a size of 0 or less takes the 2 m default.
            this.Width = this.Width > 0 ? this.Width : DefaultBoxSize;
            this.Depth = this.Depth > 0 ? this.Depth : DefaultBoxSize;
            this.Height = this.Height > 0 ? this.Height : DefaultBoxSize;
            // MoveCameraToPosition reads both angles without a null check, so they must be set
            // before it runs.
            this.PanRadians ??= 0;
            this.TiltRadians ??= 0;
            // UpdateClip and MoveCameraToPosition do nothing unless the mode is active, so this
            // must come first.
            this.IsClippingModeActive = true;

            // Taking off the click handler means a second click cannot move the box.
            await this.EndPointSelection();
            await this.UpdateClip();
            this.MoveCameraToPosition();
            this.ClippingModeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns the view around the box by the given angles.
        /// </summary>
        internal void OnPanAndTilt(double panRadians, double tiltRadians)
        {
            this.PanRadians = (this.PanRadians ?? 0) + panRadians;
            // The tilt stays within straight up and straight down, so the camera cannot turn over
            // the top.
            this.TiltRadians = Math.Clamp((this.TiltRadians ?? 0) + tiltRadians, -Math.PI / 2, Math.PI / 2);
            // A duration of 0 sets the view at once, with no tween.
            this.MoveCameraToPosition(0);
        }

        /// <summary>
        /// The older name of <see cref="DeselectDrawables"/>.
        /// </summary>
        internal Task ClearSelected() => this.DeselectDrawables();

        /// <summary>
        /// Gets the corner of the box nearest to the camera.
        /// </summary>
        private Vector3D GetClosetCornerToCamera(Vector3D center)
        {
            var half = new Vector3D(this.Width / 2, this.Depth / 2, this.Height / 2);
            // Eight corners, one for each sign of the half size on each axis.
            var corners =
                from x in new[] { -1, 1 }
                from y in new[] { -1, 1 }
                from z in new[] { -1, 1 }
                select center + new Vector3D(half.X * x, half.Y * y, half.Z * z);

            return corners.MinBy(corner => Vector3D.Distance(corner, this.viewer.View.Position));
        }

        /// <summary>
        /// Turns a position around the focus point: by the pan about the vertical, by the tilt up or down.
        /// </summary>
        private static Vector3D RotateCameraAroundFocus(Vector3D focus, Vector3D position, double panRadians, double tiltRadians)
        {
            var offset = SphericalCoordinate.FromVector3D(position - focus);
            // Keeps the tilt 0.01 rad short of the poles, where the pan angle has no meaning.
            var tilt = Math.Clamp(offset.Tilt + tiltRadians, (-Math.PI / 2) + 0.01, (Math.PI / 2) - 0.01);
            return focus + new SphericalCoordinate(offset.Pan + panRadians, tilt, offset.Radius).ToVector3D();
        }

        /// <summary>
        /// Creates the three lines that move the box, red, green and blue for X, Y and Z.
        /// </summary>
        private void EnsureTranslationLines()
        {
            var scene = this.viewer.Scene.ImageScene;
            // Each line is created once and kept until RemoveTranslationLines sets it to null.
            this.xTranslationLine ??= new TranslationLineDrawable(this, this.xTranslationLineId, 0xff0000, 0.6, scene, this.viewer.Three);
            this.yTranslationLine ??= new TranslationLineDrawable(this, this.yTranslationLineId, 0x00ff00, 0.6, scene, this.viewer.Three);
            this.zTranslationLine ??= new TranslationLineDrawable(this, this.zTranslationLineId, 0x0000ff, 0.6, scene, this.viewer.Three);
        }

        /// <summary>
        /// Creates the six handles that size the box, one on each face.
        /// </summary>
        private void EnsureScaleHandles()
        {
            var scene = this.viewer.Scene.ImageScene;
            // The first handle of each axis gets true and the second false; they go on the lower
            // and upper face.
            this.x1ScaleHandle ??= new ScaleHandleDrawable(this, this.x1ScaleHandleId, 0xff0000, 0.6f, true, scene, this.viewer.Three);
            this.x2ScaleHandle ??= new ScaleHandleDrawable(this, this.x2ScaleHandleId, 0xff0000, 0.6f, false, scene, this.viewer.Three);
            this.y1ScaleHandle ??= new ScaleHandleDrawable(this, this.y1ScaleHandleId, 0x00ff00, 0.6f, true, scene, this.viewer.Three);
            this.y2ScaleHandle ??= new ScaleHandleDrawable(this, this.y2ScaleHandleId, 0x00ff00, 0.6f, false, scene, this.viewer.Three);
            this.z1ScaleHandle ??= new ScaleHandleDrawable(this, this.z1ScaleHandleId, 0x0000ff, 0.6f, true, scene, this.viewer.Three);
            this.z2ScaleHandle ??= new ScaleHandleDrawable(this, this.z2ScaleHandleId, 0x0000ff, 0.6f, false, scene, this.viewer.Three);
        }
    }
}
