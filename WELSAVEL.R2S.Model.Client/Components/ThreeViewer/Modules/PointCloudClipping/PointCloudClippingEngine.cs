/*
 * Manages a box-shaped clipping volume over a point cloud in a 3D viewer. Activate restricts the
 * camera to the default and point-cloud layers, shows a crosshair and listens for viewer clicks.
 * The box is held in Center, Width, Depth and Height, and UpdateClip applies it to the point cloud
 * and moves the translation-line and scale-handle drawables to match. Deactivate restores the
 * saved render settings and removes the drawables. When the page is a point-cloud view, it then
 * animates the camera back to its saved pose before EndClip clears the clip, marks the mode
 * inactive and raises ClippingModeChanged.
 */
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.Drawables;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping
{
    public partial class PointCloudClippingEngine
    {
#region Fields
        /// <summary>
        /// Event that is raised when the ClippingMode changes
        /// </summary>
        public event EventHandler<EventArgs>? ClippingModeChanged;

        /// <summary>
        /// Host viewer whose scene, camera, layer manager and visual settings nearly every method
        /// reads or changes.
        /// </summary>
        private readonly ThreeViewer viewer;
        /// <summary>
        /// Nullable; EndClip restores tree visibility only when this and its Items are non-null and
        /// Items has at least one entry.
        /// </summary>
        private readonly ComponentTreeView? componentTreeView;

        /// <summary>
        /// Shown while ExportVolume runs and hidden in a finally block, so it also closes when the
        /// export throws.
        /// </summary>
        private readonly LoadingOverlay loadingOverlay;

        /// <summary>
        /// Identifiers for the three translation lines, one per axis, built once in the constructor
        /// from the drawable's axis constants.
        /// </summary>
        private readonly TranslationLineId xTranslationLineId;
        private readonly TranslationLineId yTranslationLineId;
        private readonly TranslationLineId zTranslationLineId;

        /// <summary>
        /// Handle identifiers are numbered 0 to 5 in the order x1, x2, y1, y2, z1, z2; in each
        /// pair, "1" sits on the negative face of the box and "2" on the positive face.
        /// </summary>
        private readonly ScaleHandleId x1ScaleHandleId;
        private readonly ScaleHandleId x2ScaleHandleId;
        private readonly ScaleHandleId y1ScaleHandleId;
        private readonly ScaleHandleId y2ScaleHandleId;
        private readonly ScaleHandleId z1ScaleHandleId;
        private readonly ScaleHandleId z2ScaleHandleId;

        /// <summary>
        /// Replaced on every MoveCameraToPosition call after cancelling the old source, so starting
        /// a new camera move cancels any tween built with the previous token.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// A null drawable means it is not in the scene; the Remove methods take each one out of
        /// the image scene and set it back to null.
        /// </summary>
        private TranslationLineDrawable? xTranslationLine;
        private TranslationLineDrawable? yTranslationLine;
        private TranslationLineDrawable? zTranslationLine;

        private ScaleHandleDrawable? x1ScaleHandle;
        private ScaleHandleDrawable? x2ScaleHandle;
        private ScaleHandleDrawable? y1ScaleHandle;
        private ScaleHandleDrawable? y2ScaleHandle;
        private ScaleHandleDrawable? z1ScaleHandle;
        private ScaleHandleDrawable? z2ScaleHandle;

        /// <summary>
        /// Saved viewer state written back in DisableClippingMode: the first two go into
        /// GlobalVisualSettings, and the rest become the target of the return tween.
        /// </summary>
        private double previousViewDistance;
        private double previousMinNodeSize;
        private double previousZoom;
        private Vector3D previousPosition;
        private double previousYaw;
        private double previousPitch;

        /// <summary>
        /// DefaultZoom is the zoom target of every camera move, and DefaultDistanceModifier scales
        /// how far the camera is placed from the box.
        /// </summary>
        internal double DefaultZoom { get; set; }
        internal double DefaultDistanceModifier { get; set; }

        /// <summary>
        /// MoveCameraToPosition reads PanRadians and TiltRadians with .Value, so both must be set
        /// before it runs with an active mode and a Center, or it throws InvalidOperationException.
        /// </summary>
        public double? PanRadians { get; private set; }

        public double? TiltRadians { get; private set; }

        private bool isDragActive;
        internal bool IsDragActive
        {
            get { return this.isDragActive; }
            set { isDragActive = value; }
        }

        internal double MinSize { get; set; }
        internal double MaxSize { get; set; }

        /// <summary>
        /// Backed by isClippingModeActive; EndClip sets it to false, and DisableClippingMode does
        /// nothing unless it is true.
        /// </summary>
        public virtual bool IsClippingModeActive
        {
            get { return this.isClippingModeActive; }

            set { this.isClippingModeActive = value; }
        }

        /// <summary>
        /// Width is the box's X extent, Depth its Y extent and Height its Z extent, matching how
        /// UpdateTranslationLines and UpdateScaleHandles split them into half vectors.
        /// </summary>
        public double Width { get; set; }

        public double Depth { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// A null Center means there is no volume: UpdateClip, MoveCameraToPosition and
        /// StartPointSelection all return without doing anything.
        /// </summary>
        public Vector3D? Center { get; set; }
#endregion Properties
#region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewer"></param>
        /// <param name="componentTreeView"></param>
        /// <param name="loadingOverlay"></param>
        public PointCloudClippingEngine(ThreeViewer viewer, ComponentTreeView? componentTreeView, LoadingOverlay loadingOverlay)
        {
            this.viewer = viewer;
            this.componentTreeView = componentTreeView;

            this.loadingOverlay = loadingOverlay;

            this.xTranslationLineId = new TranslationLineId(TranslationLineDrawable.XAxis);
            this.yTranslationLineId = new TranslationLineId(TranslationLineDrawable.YAxis);
            this.zTranslationLineId = new TranslationLineId(TranslationLineDrawable.ZAxis);

            this.x1ScaleHandleId = new ScaleHandleId(0);
            this.x2ScaleHandleId = new ScaleHandleId(1);
            this.y1ScaleHandleId = new ScaleHandleId(2);
            this.y2ScaleHandleId = new ScaleHandleId(3);
            this.z1ScaleHandleId = new ScaleHandleId(4);
            this.z2ScaleHandleId = new ScaleHandleId(5);
        }
#endregion

        /// <summary>
        /// Activates point cloud clipping.
        /// </summary>
        /// <returns></returns>
        public async Task Activate()
        {
            await EnableClippingMode();
        }

        /// <summary>
        /// Deactivates point cloud clipping.
        /// </summary>
        /// <returns></returns>
        public async Task Deactivate()
        {
            await DisableClippingMode();
        }

#region ClippingModes
        /// <summary>
        /// Enables 'ClippingMode'
        /// </summary>
        /// <returns></returns>
        private async Task EnableClippingMode()
        {
            // Limits the primary camera to these two layers; EndClip later calls
            // UpdateFromDatasetState to put the layers back.
            await viewer.LayerManager.Enable(viewer.Scene.PrimaryPerspectiveCamera, new[] { Layer.Default, Layer.PointCloud });

            // The crosshair viewport, the cursor and the click subscription set here are the three
            // things EndPointSelection undoes.
            await viewer.PointCloudCrossHairManager.SetupPointCloudCrossHairViewport(viewer.View, viewer.ViewportManager, viewer.WindowInfo, viewer.Scene);
            await viewer.SetCursor("crosshair");
            viewer.Clicked += Viewer_Clicked;
        }

        /// <summary>
        /// Disables 'ClippingMode'
        /// </summary>
        /// <returns></returns>
        private async Task DisableClippingMode()
        {
            // Guarded so that calling Deactivate while inactive does nothing.
            if (this.IsClippingModeActive == true)
            {
                // Clearing Center first turns UpdateClip and MoveCameraToPosition into no-ops
                // while the camera animates back.
                this.Center = null;

                this.viewer.GlobalVisualSettings.PointCloudRenderDistance = this.previousViewDistance;
                this.viewer.GlobalVisualSettings.PointCloudViewerSettings.MinNodeSize = this.previousMinNodeSize;

                // Drawables go before the camera moves, so they are not seen during the return
                // animation.
                await this.RemoveTranslationLines();
                await this.RemoveScaleHandles();

                // Only point-cloud routes animate the camera back to its saved pose; on other
                // routes clipping ends at once.
                if (viewer.NavigationManager.Uri.Contains("point-cloud") || viewer.NavigationManager.Uri.Contains("ViewMode=PointCloud"))
                {
                    // Built with CancellationToken.None rather than cts, so a later
                    // MoveCameraToPosition cannot cancel the return move.
                    var tween = TweenBuilder.From(this.viewer.View)
                                .To(position: previousPosition, yaw: previousYaw, pitch: previousPitch, roll: 0, zoom: previousZoom)
                                .AutoTime(TimeSpan.FromMilliseconds(1500))
                                .Build(CancellationToken.None);

                    // EndClip runs only once the tween completes, so IsClippingModeActive stays
                    // true and ClippingModeChanged fires only after the camera has arrived.
                    tween.Completed += async (sender, e) =>
                    {
                        this.viewer.Scene.ScheduleRemove(tween);
                        await EndClip();
                    };

                    // Registering the tween as a scene updateable is what drives it; the Completed
                    // handler takes it out again.
                    viewer.Scene.AddUpdateable(tween);
                }
                else
                {
                    await EndClip();
                }
            }
        }

        /// <summary>
        /// Places the camera at an offset from the box center, scaled by the box size, and turns it
        /// toward the center, either instantly (duration 0) or with a linear tween.
        /// </summary>
        internal void MoveCameraToPosition(int durationMilliseconds = 500)
        {
            if (this.IsClippingModeActive is false || this.Center is not Vector3D center)
            {
                return;
            }

            // Each offset is at least a quarter of its extent. For Width 10: with a modifier of 1,
            // max(2.5, 5 + 8) = 13; with 0, max(2.5, 5) = 5; with -1, max(2.5, -3) = 2.5.
            var newPositionX = Math.Max(this.Width / 4, (this.Width / 2) + this.Width * 0.8f * DefaultDistanceModifier);
            var newPositionY = Math.Max(this.Depth / 4, (this.Depth / 2) + this.Depth * 0.6f * DefaultDistanceModifier);
            var newPositionZ = Math.Max(this.Height / 4, (this.Height / 2) + this.Height * 0.7f * DefaultDistanceModifier);

            // Only the X and Y offsets are applied; the camera keeps the center's Z before
            // rotation.
            var position = new Vector3D(center.X + newPositionX, center.Y + newPositionY, center.Z);
            var distance = Vector3D.Distance(center, position);

            // Render distance is twice the camera-to-center distance. For offsets of 13 and 12 the
            // distance is about 17.69, so the setting becomes about 35.38.
            viewer.GlobalVisualSettings.PointCloudRenderDistance = distance * 2;
            var closet = GetClosetCornerToCamera(center);

            var newPosition = RotateCameraAroundFocus(center, position, PanRadians!.Value, TiltRadians!.Value);

            // sphere1 is the direction from the new camera position to the center; sphere2 negates
            // its pan and adds π/2 to its tilt, and the result becomes the camera's yaw and pitch.
            var sphere1 = SphericalCoordinate.FromVector3D(center - newPosition).Normalize();
            var sphere2 = new SphericalCoordinate(-sphere1.Pan, sphere1.Tilt + (Math.PI / 2), sphere1.Radius).Normalize();

            // Cancelling before the branch means an instant move also stops a running camera
            // tween.
            cts.Cancel();
            this.cts = new CancellationTokenSource();

            if (durationMilliseconds == 0)
            {
                // The setters are grouped between BeginInitialize and EndInitialize, and the
                // finally block makes sure EndInitialize runs even if a setter throws.
                this.viewer.View.BeginInitialize();
                try
                {
                    this.viewer.View.Position = newPosition;
                    this.viewer.View.Yaw = sphere2.Pan;
                    this.viewer.View.Pitch = sphere2.Tilt;
                    this.viewer.View.SetZoom(DefaultZoom, CancellationToken.None);
                }
                finally
                {
                    this.viewer.View.EndInitialize();
                }
            }
            else
            {
                // Built with the token of the fresh source, so the next call to this method
                // cancels it.
                var tween = TweenBuilder.From(this.viewer.View)
                            .To(position: newPosition, yaw: sphere2.Pan, pitch: sphere2.Tilt, roll: 0, zoom: DefaultZoom)
                            .LinearEasing(TimeSpan.FromMilliseconds(durationMilliseconds))
                            .Build(this.cts.Token);

                tween.Completed += (sender, e) =>
                {
                    this.viewer.Scene.ScheduleRemove(tween);
                };
                viewer.Scene.AddUpdateable(tween);
            }
        }

        /// <summary>
        /// Clears the selection state of all drawables and redraws them
        /// </summary>
        /// <returns></returns>
        private async Task DeselectDrawables()
        {
            // Only drawables that exist and are selected are cleared and redrawn; null ones are
            // skipped.
            if (this.xTranslationLine is not null && this.xTranslationLine.Selected)
            {
                this.xTranslationLine.Selected = false;
                await this.xTranslationLine.Redraw();
            }
            if (this.yTranslationLine is not null && this.yTranslationLine.Selected)
            {
                this.yTranslationLine.Selected = false;
                await this.yTranslationLine.Redraw();
            }
            if (this.zTranslationLine is not null && this.zTranslationLine.Selected)
            {
                this.zTranslationLine.Selected = false;
                await this.zTranslationLine.Redraw();
            }
            if (this.x1ScaleHandle is not null && this.x1ScaleHandle.Selected)
            {
                this.x1ScaleHandle.Selected = false;
                await this.x1ScaleHandle.Redraw();
            }
            if (this.x2ScaleHandle is not null && this.x2ScaleHandle.Selected)
            {
                this.x2ScaleHandle.Selected = false;
                await this.x2ScaleHandle.Redraw();
            }
            if (this.y1ScaleHandle is not null && this.y1ScaleHandle.Selected)
            {
                this.y1ScaleHandle.Selected = false;
                await this.y1ScaleHandle.Redraw();
            }
            if (this.y2ScaleHandle is not null && this.y2ScaleHandle.Selected)
            {
                this.y2ScaleHandle.Selected = false;
                await this.y2ScaleHandle.Redraw();
            }
            if (this.z1ScaleHandle is not null && this.z1ScaleHandle.Selected)
            {
                this.z1ScaleHandle.Selected = false;
                await this.z1ScaleHandle.Redraw();
            }
            if (this.z2ScaleHandle is not null && this.z2ScaleHandle.Selected)
            {
                this.z2ScaleHandle.Selected = false;
                await this.z2ScaleHandle.Redraw();
            }
        }

        /// <summary>
        /// Ends the clip operation
        /// </summary>
        /// <returns></returns>
        private async Task EndClip()
        {
            // Removes the clip from the point cloud before the component view and layer state are
            // restored.
            await this.viewer.PointCloudViewer.ClearClip();

            // Component-viewer restoration runs only when the viewer has the "3d-model-mvp"
            // feature flag.
            if (this.viewer.Features.HasFlag("3d-model-mvp"))
            {
                if (this.viewer.ComponentViewer is not null)
                {
                    this.viewer.ComponentViewer.SuspendLoading = false;
                    if (this.componentTreeView?.Items is not null && this.componentTreeView.Items.Any())
                    {
                        // Puts the first tree item back to the visibility stored in
                        // previousComponentTreeVisible.
                        await this.componentTreeView!.UpdateVisibility(this.componentTreeView.Items.First(), this.previousComponentTreeVisible);
                    }
                }
            }

            // The flag is cleared before the event is raised, so handlers see the mode as
            // inactive.
            this.IsClippingModeActive = false;
            this.ClippingModeChanged?.Invoke(this, EventArgs.Empty);

            // Layers and hotspots are refreshed last, after subscribers have been notified.
            await viewer.LayerManager.UpdateFromDatasetState();
            await viewer.SyncHotspotsAsync();
        }

        /// <summary>
        /// Applies the current volume to the point cloud and updates the drawables
        /// </summary>
        /// <returns></returns>
        private async Task UpdateClip()
        {
            // Applies the box in a fixed order: clip the point cloud, then move the lines, then
            // move the handles. It does nothing when inactive or when there is no Center.
            if (this.IsClippingModeActive && this.Center is Vector3D center)
            {
                await this.viewer.PointCloudViewer.ClipVolume(center, this.Width, this.Depth, this.Height);
                await this.UpdateTranslationLines(center, this.Width, this.Depth, this.Height);
                await this.UpdateScaleHandles(center, this.Width, this.Depth, this.Height);
            }
        }

        /// <summary>
        /// Starts or ends the point selection
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        private async Task TogglePointSelection(bool start)
        {
            // true starts an export of the current volume; false tears down the crosshair and the
            // click handling.
            if (start)
            {
                await this.StartPointSelection();
            }
            else
            {
                await this.EndPointSelection();
            }
        }

        public async Task StartPointSelection()
        {

            // Exports only when a volume exists; there is no check on IsClippingModeActive.
            if (this.Center is not null)
            {
                this.loadingOverlay.Show(ModelClientStrings.DownloadingPointCloud);
                // The overlay is shown, then the code waits 100 ms before the export starts.
                await Task.Delay(100);
                try
                {
                    await viewer.PointCloudViewer.ExportVolume(this.Center.Value, this.Width, this.Depth, this.Height);
                }
                finally
                {
                    this.loadingOverlay.Hide();
                }
            }
        }

        private async Task EndPointSelection()
        {
            // Reverses the three setup steps of EnableClippingMode: the click handler, the
            // crosshair viewport and the cursor.
            viewer.Clicked -= Viewer_Clicked;
            viewer.PointCloudCrossHairManager.RemovePointCloudCrossHairViewport(this.viewer.ViewportManager);
            await viewer.SetCursor("default");
        }

        /// <summary>
        /// isClippingModeActive backs IsClippingModeActive; previousComponentTreeVisible is the
        /// visibility EndClip gives back to the first tree item.
        /// </summary>
        private bool isClippingModeActive;
        private bool previousComponentTreeVisible;
#endregion

#region Drawables
        /// <summary>
        /// Update drawables
        /// </summary>
        /// <param name="center"></param>
        /// <param name="width"></param>
        /// <param name="depth"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private async Task UpdateTranslationLines(Vector3D center, double width, double depth, double height)
        {
            // The three lines are dereferenced directly after EnsureTranslationLines.
            this.EnsureTranslationLines();

            // Each line spans the full extent through the center. For Width 10 at the origin, the
            // X line runs from (-5,0,0) to (5,0,0).
            var halfX = new Vector3D(width / 2, 0, 0);
            var halfY = new Vector3D(0, depth / 2, 0);
            var halfZ = new Vector3D(0, 0, height / 2);

            await this.xTranslationLine.SetPosition(center - halfX, center + halfX);
            await this.yTranslationLine.SetPosition(center - halfY, center + halfY);
            await this.zTranslationLine.SetPosition(center - halfZ, center + halfZ);
        }
        /// <summary>
        /// Update drawables
        /// </summary>
        /// <param name="center"></param>
        /// <param name="width"></param>
        /// <param name="depth"></param>
        /// <param name="height"></param>
        private async Task UpdateScaleHandles(Vector3D center, double width, double depth, double height)
        {
            // The six handles are dereferenced directly after EnsureScaleHandles.
            this.EnsureScaleHandles();

            var halfX = new Vector3D(width / 2, 0, 0);
            var halfY = new Vector3D(0, depth / 2, 0);
            var halfZ = new Vector3D(0, 0, height / 2);

            // Handles sit at the face centers of the box. For Depth 4 at the origin, y1 is at
            // (0,-2,0) and y2 at (0,2,0).
            await this.x1ScaleHandle.SetPosition(center - halfX);
            await this.x2ScaleHandle.SetPosition(center + halfX);
            await this.y1ScaleHandle.SetPosition(center - halfY);
            await this.y2ScaleHandle.SetPosition(center + halfY);
            await this.z1ScaleHandle.SetPosition(center - halfZ);
            await this.z2ScaleHandle.SetPosition(center + halfZ);
        }

        /// <summary>
        /// Each line is removed from the image scene and nulled, so a second call finds them null
        /// and does nothing.
        /// </summary>
        private async Task RemoveTranslationLines()
        {
            if (this.xTranslationLine is not null)
            {
                await this.xTranslationLine.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.xTranslationLine = null;
            }
            if (this.yTranslationLine is not null)
            {
                await this.yTranslationLine.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.yTranslationLine = null;
            }
            if (this.zTranslationLine is not null)
            {
                await this.zTranslationLine.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.zTranslationLine = null;
            }
        }

        /// <summary>
        /// Each handle is removed from the image scene and nulled, so a second call finds them null
        /// and does nothing.
        /// </summary>
        private async Task RemoveScaleHandles()
        {
            if (this.x1ScaleHandle is not null)
            {
                await this.x1ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.x1ScaleHandle = null;
            }
            if (this.x2ScaleHandle is not null)
            {
                await this.x2ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.x2ScaleHandle = null;
            }
            if (this.y1ScaleHandle is not null)
            {
                await this.y1ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.y1ScaleHandle = null;
            }
            if (this.y2ScaleHandle is not null)
            {
                await this.y2ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.y2ScaleHandle = null;
            }
            if (this.z1ScaleHandle is not null)
            {
                await this.z1ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.z1ScaleHandle = null;
            }
            if (this.z2ScaleHandle is not null)
            {
                await this.z2ScaleHandle.RemoveFromThreeScene(this.viewer.Scene.ImageScene);
                this.z2ScaleHandle = null;
            }
        }
#endregion
    }
}
