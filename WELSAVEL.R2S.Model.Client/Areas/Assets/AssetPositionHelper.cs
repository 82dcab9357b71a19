/*
 * Builds viewer query strings that aim the camera at a markup polygon or a measurement, then
 * navigates to the asset view or the point-cloud view. Each method reduces the item's points to
 * one centroid. It turns that centroid into a pan and tilt for spherical assets and point clouds,
 * or into a 2D position for flat assets. It writes these with ViewerQueryBuilder and passes the
 * query to a ModelRoutes route. With no points, pan, tilt and position stay zero, so the viewer
 * still opens at a default orientation.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public static partial class AssetPositionHelper
    {
        /// <summary>
        /// On spherical assets the polygon's X and Y are read as spherical coordinates at radius 1;
        /// on flat assets they are plain 2D image coordinates.
        /// </summary>
        public static async Task NavigateToMarkupPolygon(NavigationManager navigationManager, Asset asset, IMarkupPolygonChipModel markupPolygon, ViewMode? currentViewMode)
        {
            var url = "";
            ViewerQueryBuilder queryBuilder = new ViewerQueryBuilder();
            double pan = 0;
            double tilt = 0;

            if (asset.IsSpherical)
            {
                // Animation is skipped only in Virtual360View; a null mode still animates.
                bool animate = currentViewMode != ViewMode.Virtual360View;
                AssetView assetView = await asset.GetAssetView();
                if (markupPolygon.PolygonPoints != null && markupPolygon.PolygonPoints.Any())
                {
                    // The asset position added here is subtracted again after averaging, so the
                    // offsets cancel and only the mean direction matters.
                    List<Vector3D> pointsAsVector3Ds = markupPolygon.PolygonPoints.Select(_ => new SphericalCoordinate(_.X, _.Y, 1).ToVector3D() + (asset.Position ?? Vector3D.Zero)).ToList();
                    Vector3D avg = Vector3D.Zero;
                    foreach (var point in pointsAsVector3Ds)
                    {
                        avg += point;
                    }
                    avg /= pointsAsVector3Ds.Count;
                    SphericalCoordinate coordinate = SphericalCoordinate.FromVector3D(avg - (asset.Position ?? Vector3D.Zero)).Normalize();
                    pan = coordinate.Pan;
                    tilt = coordinate.Tilt;
                }
                // Pan is mirrored as 2π minus pan and shifted by the view's reference angle, and
                // tilt is raised by π/2. With no points this gives (2π + reference, π/2, 0).
                queryBuilder.AddRotation(2 * Math.PI - pan
                                        + (assetView.ReferenceAngleRadians ?? 0),
                                        tilt + Math.PI / 2,
                                        0,
                                        animate);
                url = queryBuilder.ToString();
            }
            else
            {
                if (markupPolygon.PolygonPoints != null && markupPolygon.PolygonPoints.Any())
                {
                    // For flat assets the centroid is in image coordinates. For example, points
                    // (0,0) and (4,2) average to (2,1), and halving gives position (1, 0.5).
                    pan = markupPolygon.PolygonPoints.Average(p => p.X);
                    tilt = markupPolygon.PolygonPoints.Average(p => p.Y);
                }
                queryBuilder.AddPosition(pan / 2, tilt / 2, null);
                url = queryBuilder.ToString();
            }

            // AssetId must have a value or .Value throws. In DoubleScreen mode the third argument
            // replaces the current history entry instead of adding a new one.
            navigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(asset.UrlSlug, asset.AssetId.Value, url), false, currentViewMode == ViewMode.DoubleScreen);
        }
        public static async Task NavigateToLocationMeasurement(NavigationManager navigationManager, Asset asset, Measurement measurement, ViewMode? currentViewMode)
        {
            var url = "";
            ViewerQueryBuilder queryBuilder = new ViewerQueryBuilder();
            double pan = 0;
            double tilt = 0;

            if (asset.IsSpherical)
            {
                bool animate = currentViewMode != ViewMode.Virtual360View;
                if (measurement.MeasurementPoints != null && measurement.MeasurementPoints.Any())
                {
                    // Measurement points are already 3D, so the centroid minus the asset position
                    // is the direction from the asset to the measurement; unlike the markup case,
                    // no reference angle is added.
                    List<Vector3D> pointsAsVector3Ds = measurement.MeasurementPoints.Select(p => p.Point).ToList();
                    Vector3D avg = Vector3D.Zero;
                    foreach (var point in pointsAsVector3Ds)
                    {
                        avg += point;
                    }
                    avg /= pointsAsVector3Ds.Count;
                    SphericalCoordinate coordinate = SphericalCoordinate.FromVector3D(avg - (asset.Position ?? Vector3D.Zero)).Normalize();
                    pan = coordinate.Pan;
                    tilt = coordinate.Tilt;
                }
                queryBuilder.AddRotation(2 * Math.PI - pan, tilt + Math.PI / 2, 0, animate);
                url = queryBuilder.ToString();
            }
            else
            {
                if (measurement.MeasurementPoints != null && measurement.MeasurementPoints.Any())
                {
                    // Plan details and view are fetched only when there are points, and each point
                    // is mapped into the flat image's 2D space using the view's reference angle.
                    AssetPlanDetails assetPlanDetails = await asset.GetAssetPlanDetails();
                    AssetView assetView = await asset.GetAssetView();
                    List<Vector2D> pointsAsVector2Ds = measurement.MeasurementPoints.Select(_ => FlatImagePositionUtility.TransformPosition(assetView.ReferenceAngleRadians, assetPlanDetails, _.Point)).ToList();
                    pan = pointsAsVector2Ds.Average(_ => _.X);
                    tilt = pointsAsVector2Ds.Average(_ => _.Y);
                }
                queryBuilder.AddPosition(pan / 2, tilt / 2, null);
                url = queryBuilder.ToString();
            }

            navigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(asset.UrlSlug, asset.AssetId!.Value, url), false, currentViewMode == ViewMode.DoubleScreen);

        }
        public static async Task NavigateToPointCloudMeasurement(NavigationManager navigationManager, UrlSlug urlSlug, Measurement measurement, ViewMode? currentViewMode)
        {
            var url = "";
            ViewerQueryBuilder queryBuilder = new ViewerQueryBuilder();
            double pan = 0;
            double tilt = 0;
            Vector3D cameraPosition = Vector3D.Zero;
            if (measurement.MeasurementPoints != null && measurement.MeasurementPoints.Any())
            {
                List<Vector3D> pointsAsVector3Ds = measurement.MeasurementPoints.Select(p => p.Point).ToList();
                Vector3D avg = Vector3D.Zero;
                foreach (var point in pointsAsVector3Ds)
                {
                    avg += point;
                }
                avg /= pointsAsVector3Ds.Count;
                // A stored CameraPosition takes precedence; otherwise the camera is offset from
                // the centroid, so centroid (10,5,2) gives camera (10,4,2.5). With no points,
                // CameraPosition is ignored and the camera stays at the origin.
                cameraPosition = measurement.CameraPosition ?? (avg - new Vector3D(0, 1, -0.5));
                SphericalCoordinate coordinate = SphericalCoordinate.FromVector3D(Vector3D.Normalize(avg - cameraPosition));
                SphericalCoordinate newSpherical = coordinate.Normalize();
                pan = newSpherical.Pan;
                tilt = newSpherical.Tilt;
            }
            // Rotation always animates here, and the camera position is written next to it.
            queryBuilder.AddRotation(2 * Math.PI - pan, tilt + Math.PI / 2, 0, true);
            queryBuilder.AddPosition(cameraPosition.X, cameraPosition.Y, cameraPosition.Z);

            url = queryBuilder.ToString();
            navigationManager.NavigateTo(ModelRoutes.GetAssetViewPointCloudRoute(urlSlug, url), false, currentViewMode == ViewMode.DoubleScreen);
            // Awaiting an already completed task keeps the Task-returning async signature while
            // the method finishes synchronously.
            await Task.CompletedTask;
        }
    }
}
