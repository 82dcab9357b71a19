/*
 * Handles clicks and mouse moves for a two-view photogrammetry measurement on spherical images.
 * AddPoint routes each click by viewport tag: the primary view takes points until the primary set
 * is complete, and the secondary view takes them only after that. Secondary points must also pass
 * a pan/tilt validity check. UpdateMeasurementLine makes the lower line's loose end follow the
 * mouse in the primary view and the upper line's in any other view. OpenCanvases opens the split
 * screen and can tween the camera toward the first point, while CloseCanvases disables the image
 * layers on the primary perspective camera.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal partial class PhotogrammetryMeasurementMethod : IMeasurementMethod
{
    private MeasurementLine currentMeasurementLine;
    private SplitViewerUtility splitViewerUtility;
    Vector3D lowerCameraPosition;
    double lowerCameraYaw;
    double lowerCameraPitch;
    double lowerCameraRoll;

    /// <summary>
    /// Returns true only when every point of the measurement is placed, or when the measurement is
    /// not photogrammetric; rejected or partial clicks return false.
    /// </summary>
    public async ValueTask<bool> AddPoint(IMeasurement measurement, ThreeViewer viewer, Viewport viewport)
    {
        if (measurement is null)
        {
            return false;
        }

        // Error state is cleared on each attempt, so a message from an earlier rejected click does
        // not linger after a valid one.
        measurement.HasErrors = false;
        measurement.ErrorMessage = string.Empty;
        IPhotogrammetryMeasurement? photoMeasurement = measurement as IPhotogrammetryMeasurement;
        if (photoMeasurement is null)
        {
            // A non-photogrammetric measurement is reported as finished without any point being
            // added.
            return true;
        }

        // Order is enforced by view: secondary clicks are ignored until the primary points are
        // complete, and primary clicks are ignored afterward.
        if ("SecondaryView".Equals(viewport.Tag) && !measurement.PrimaryMeasurementPointsComplete)
        {
            return false;
        }

        if ("PrimaryView".Equals(viewport.Tag) && measurement.PrimaryMeasurementPointsComplete)
        {
            return false;
        }

        // The null-forgiving operators assume the spherical viewer has recorded this click; the
        // screen position is passed as both the world and the view point below.
        var point = viewer.SphericalImageViewer.ClickedMousePosition!.Value;
        SphericalCoordinate pointWorld = viewer.SphericalImageViewer.ClickedSphericalCoordinate!.Value;

        // The same normalised coordinate is both validated and added, so a point that fails the
        // check never reaches the measurement.
        if ("SecondaryView".Equals(viewport.Tag) && !photoMeasurement.WillPanAndTiltPairBeValid(pointWorld.Normalize()))
        {
            measurement.HasErrors = true;
            measurement.ErrorMessage = ModelClientStrings.MeasurementPointErrorText;
            return false;
        }
        await measurement.AddPoint(viewer, point, point, pointWorld.Normalize(),
            viewer.Scene.ImageScene);

        if (!photoMeasurement.MeasurementPointsComplete)
        {
            // Both flag checks run in turn, so a single click can trigger both callbacks if both
            // flags are true.
            switch (photoMeasurement.IsOnlyLowerMeasurementComplete)
            {
                case true:
                    OnPrimaryMeasurementCompleted(viewer, measurement);
                    break;
            }

            switch (photoMeasurement.HasUpperMeasurementStarted)
            {
                case true:
                    OnSecondaryMeasurementStarted(viewer, measurement);
                    break;
            }

            return false;
        }

        // The primary perspective camera is unlocked only once every point has been placed.
        viewer.ViewerMeasurementEngine.LockPrimaryPerspectiveCamera = false;
        OnAllMeasurementsComplete(viewer, measurement);

        return true;
    }

    /// <summary>
    /// The cast assumes every multi-point measurement here is a MeasurementLine. Each line follows
    /// the mouse only if its first marker exists and the line is not locked.
    /// </summary>
    public async ValueTask UpdateMeasurementLine(IMeasurement measurement, System.Numerics.Vector2 mouse, Viewport viewport, ThreeViewer viewer)
    {
        if (measurement.IsMultiPointMeasurement)
        {
            currentMeasurementLine = (measurement as MeasurementLine)!;
            Vector3D mouseWorld = WorldCoordinateHelper.MousePositionToVector3Normalised(mouse, viewport, viewer.R2SViewerInterop);
            if ((currentMeasurementLine.LowerMarker1 is not null) && (currentMeasurementLine.LowerLineDrawable is not null) && "PrimaryView".Equals(viewport.Tag) && !currentMeasurementLine.LowerLineDrawable.IsLocked)
            {
                await currentMeasurementLine.LowerLineDrawable.SetPosition(mouseWorld);
            }

            if ((currentMeasurementLine.UpperMarker1 is not null) && (currentMeasurementLine.UpperLineDrawable is not null) && !"PrimaryView".Equals(viewport.Tag) && !currentMeasurementLine.UpperLineDrawable.IsLocked)
            {
                await currentMeasurementLine.UpperLineDrawable.SetPosition(mouseWorld);
            }
        }
    }

    /// <summary>
    /// Because it is async void, callers cannot await it, and the split and tween work continues
    /// after it returns.
    /// </summary>
    public async void OpenCanvases(ThreeViewer viewer, IMeasurement measurement)
    {
        await splitViewerUtility.OpenSplitScreen(viewer, viewer.WindowInfo);

        await viewer.ViewerMeasurementEngine.UpdateMeasurementsOnViewportSplit(true);
        if (viewer.ViewerMeasurementEngine.IsAutopanEnabled)
        {
            // This is the direction from the primary viewport's camera to the first point,
            // expressed as pan and tilt.
            Vector3D newPos = measurement.GetFirstMeasurementPoint() - splitViewerUtility.PrimaryViewport!.View.Position;
            SphericalCoordinate sc = SphericalCoordinate.FromVector3D(newPos).Normalize();

            double yawBounded = Radians.RestrictTo2Pi(-sc.Pan);

            // Worked example: pan π/2 gives yaw 3π/2, and tilt 0 gives pitch π/2.
            double newYaw = 2 * Math.PI - sc.Pan;
            double newPitch = sc.Tilt + (Math.PI / 2);

            // Position and roll stay fixed while yaw, pitch and zoom change linearly over half a
            // second; the view's look-at token can cancel the tween.
            MoveAndRotateTween? tween = TweenBuilder.From(viewer.View).To(viewer.View.Position, newYaw, newPitch, viewer.View.Roll, GetNewZoomLevel(viewer, false)).LinearEasing(TimeSpan.FromSeconds(0.5)).Build(viewer.View.LookAtCancellationToken);
            // Level of detail is recomputed only after the camera stops moving.
            tween!.Completed += async (s, e) =>
            {
                await Task.CompletedTask;
                viewer.View.LodCalculator?.SetLevelOfDetail(viewer.View, CancellationToken.None);
            };
            // Registering the tween with the scene is what drives its updates.
            viewer.Scene.AddUpdateable(tween);
        }
    }

    public async Task CloseCanvases(LayerManager layerManager, R2SScene scene)
    {
        await layerManager.Disable(scene.PrimaryPerspectiveCamera, Layers.Z_Image_3DMesh, Layers.Z_SphericalImage, Layers.Z_SphericalImageSurround);
    }
    
    async Task CloseSplitScreen(View view)
    {
        splitViewerUtility.CloseSplitScreen(view);
        await Task.CompletedTask;
    }
}
