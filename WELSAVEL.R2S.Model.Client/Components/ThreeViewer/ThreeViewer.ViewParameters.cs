/*
 * Keeps the viewer's camera in step with the browser URL and draws the search and tag position
 * markers. ResetViewParameters reads the view state from the URL and fills in a default point
 * cloud and view mode. It then applies that state directly, animates to it, or only records it,
 * holding a semaphore with URL update notifications suppressed for the whole run. The two marker
 * methods first remove any existing marker. In planimetry mode they convert plan coordinates to
 * halved normalized device coordinates, then add a new drawable to the 2D overlay or image scene
 * under their own semaphores before requesting a redraw. HandleViewerReady reloads hotspots
 * according to the asset kind, and GetNodeNameById asks the JavaScript side for a scene node's
 * name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer : IPointSelectionViewer
{
   #region SetViewParameters

   /// <summary>
   /// contextChanged forces the URL state to be reapplied, while queryChanged only allows the
   /// animate or apply paths when the view actually differs from the URL.
   /// </summary>
   private async Task ResetViewParameters(bool contextChanged, bool queryChanged)
   {
      if (IsDisposed || IsMinimap)
      {
         return;
      }

      try
      {
         // Serialises concurrent resets; the finally block both resumes notifications and releases
         // the semaphore.
         await urlUpdateSemaphoreSlim.WaitAsync();

         // Notifications stay off until the finally block, so setting UrlUpdater.UrlViewState
         // below does not report a URL change back while this reset is running.
         UrlUpdater.SuppressUrlUpdateNotifications();

         // Captured before anything changes: it is the tween's start and the value compared
         // against the URL state.
         var initialViewState = View.GetState();

         //* take the current url as the resulting state
         var hasParsedUrl = ViewerUrlStateExtensions.TryParse(NavigationManager.Uri, out var urlViewState);

         urlViewState ??= new UrlViewState();

         // * make sure that at least the initial viewed point cloud is set
         if (AlignedPointCloudIds?.Any() ?? false)
         {
            urlViewState.PointCloudId ??= AlignedPointCloudIds?.FirstOrDefault();
         }

         // The three branches below only fill a missing view mode: plans and flat images become
         // Planimetry and other assets Spherical, except a point cloud with no AssetId, which
         // becomes PointCloud.
         var isPointCloud = IsPointCloud(out var isAlignedPcd);

         // * in case view mode is not specified, handle the default cases by using the asset type
         if (!urlViewState.ViewMode.HasValue && Asset != null && !isAlignedPcd && !isPointCloud)
         {
            urlViewState.ViewMode = Asset is { IsPlan: true } or FlatImageAsset
                                       ? ViewMode.Planimetry
                                       : ViewMode.Spherical;
         }
         else if (!AssetId.HasValue && !urlViewState.ViewMode.HasValue && isPointCloud)
         {
            urlViewState.ViewMode = ViewMode.PointCloud;
         }
         else if (!urlViewState.ViewMode.HasValue && Asset != null)
         {
            urlViewState.ViewMode = Asset is { IsPlan: true } or FlatImageAsset
                                       ? ViewMode.Planimetry
                                       : ViewMode.Spherical;
         }

         //* in case the url could not be parsed, simply take the resulting state as the current view state
         if (!hasParsedUrl)
         {
            // Clears the flags recording that position, zoom and rotation came from the URL when
            // the context changes into planimetry without a parsable URL.
            if (contextChanged && urlViewState.ViewMode == ViewMode.Planimetry)
            {
               HasLoadedPositionFromUrl = false;
               HasLoadedZoomFromUrl = false;
               HasLoadedRotationFromUrl = false;
            }

            UrlUpdater.UrlViewState = urlViewState;

            return;
         }

         // The requested asset differs from the loaded one, so rendering is suspended.
         if (AssetId.HasValue && AssetId != Asset?.AssetId?.Value)
         {
            RenderState = RenderState.Suspend;
         }

         // Read once so the checks and the tween below use the same token.
         var viewLookAtCancellationToken = View.LookAtCancellationToken;

         // Because && binds tighter than ||, contextChanged alone is enough to take this branch,
         // whatever the view modes are.
         if (urlViewState != null && urlViewState.ViewMode.HasValue &&
             View.ViewMode != urlViewState?.ViewMode || contextChanged)
         {
            await SetViewParametersFromViewState(initialViewState, urlViewState, contextChanged);
         }
         else if (queryChanged && urlViewState != null && urlViewState.AnimateTo && HasFocussed && !initialViewState.EqualsIgnoreNull(urlViewState) && !viewLookAtCancellationToken.IsCancellationRequested)
         {
            // Cleared on the state stored at the end, so a later reset does not see the animate
            // request again.
            urlViewState.AnimateTo = false;

            // Runs a one-second linear move from the current view to the URL view and stops if the
            // look-at token is cancelled.
            var tween = TweenBuilder.From(initialViewState).To(urlViewState).LinearEasing(TimeSpan.FromSeconds(1)).Build(viewLookAtCancellationToken);
            tween.Completed += (sender, args) =>
            {
               viewHasChanged = true; // the view arrived: sync URL and hotspots as after any view change
            };

            // The scene drives the tween; this method returns without waiting for it to finish.
            Scene.AddUpdateable(tween);
         }
         else if (queryChanged && urlViewState != null && HasFocussed && !initialViewState.EqualsIgnoreNull(urlViewState) && !viewLookAtCancellationToken.IsCancellationRequested)
         {
            await SetViewParametersFromViewState(initialViewState, urlViewState, contextChanged);
         }

         // Stored even when no branch changed the view.
         UrlUpdater.UrlViewState = urlViewState;
      }
      finally
      {
         UrlUpdater.ResumeUrlUpdateNotifications();
         urlUpdateSemaphoreSlim.Release();
      }
   }

   #endregion

   #region tag/position point

   /// <summary>
   /// The old marker is always removed first, so every early return leaves no marker; markers
   /// appear only for sub-asset index 0.
   /// </summary>
   private async Task UpdatePositionSearchPointDrawable()
   {
      await RemovePositionSearchPointDrawable();

      if (IsDisposed || !HasFocussed || View.CurrentSubAssetIndex > 0)
      {
         return;
      }

      if (!(PositionSearchState?.LastSearchPosition).HasValue)
      {
         return;
      }

      var position = PositionSearchState.LastSearchPosition.Value;
      var isFlatMode = View.ViewMode == ViewMode.Planimetry;

      if (isFlatMode)
      {
         var ndc = PlanCoordinateHelpers.ConvertPlanXYZToNDC(FlatImageViewer, position);
         if (!ndc.HasValue)
            return; // Cannot convert, do not show marker

         position = ndc.Value;

         // Halves the converted coordinates, for example (1, -0.4) becomes (0.5, -0.2).
         position.X = position.X / 2;
         position.Y = position.Y / 2;
      }

      await positionSearchDrawableSemaphore.WaitAsync();

      try
      {
         // Checked under the semaphore; if another call already created the drawable, nothing new
         // is added.
         if (positionSearchPointDrawable == null)
         {
            await CreatePositionSearchPointDrawable(position, isFlatMode, CanSetPosition, IsMinimap);

            if (isFlatMode)
            {
               await Scene.Add(positionSearchPointDrawable, Scene.Overlay2DScene);
            }
            else
            {
               await Scene.Add(positionSearchPointDrawable, Scene.ImageScene);
            }
         }
      }
      finally
      {
         positionSearchDrawableSemaphore.Release();
      }

      RequestRedraw();
   }

   /// <summary>
   /// position stays in plan coordinates, while ndcPosition is the value actually drawn.
   /// </summary>
   public async Task UpdateTagPositionPointDrawable(Vector3D position)
   {
      await RemoveTagPositionPointDrawable();

      if (IsDisposed)
      {
         return;
      }

      if (!HasFocussed || View.CurrentSubAssetIndex > 0)
      {
         return;
      }

      var ndcPosition = position;

      if (View.ViewMode == ViewMode.Planimetry)
      {
         if (FlatImageViewer?.AssetPlanDetails?.PlanCenterX != null)
         {
            var ndc = PlanCoordinateHelpers.ConvertPlanXYZToNDC(FlatImageViewer, ndcPosition);
            if (!ndc.HasValue)
               return; // Cannot convert, do not show marker

            ndcPosition = ndc.Value;

            ndcPosition.X = ndcPosition.X / 2;
            ndcPosition.Y = ndcPosition.Y / 2;
         }
         else
         {
            // Without a plan center, X and Y are kept unchanged and only Z is set to -0.5.
            ndcPosition.Z = -0.5;
         }
      }

      await tagPositionSearchDrawableSemaphore.WaitAsync();

      try
      {
         if (tagPositionPointDrawable == null)
         {
            // The raw plan position is passed only when NDC coordinates on this plan can be
            // converted back to plan coordinates.
            if ((Asset?.IsPlan ?? false) && PlanCoordinateHelpers.CanConvertNdcXYToPlanXYZ(FlatImageViewer?.AssetPlanDetails))
            {
               await CreateTagPositionPointDrawable(ndcPosition, position, View?.ViewMode == ViewMode.Planimetry, IsMinimap, CanSetPosition);
            }
            else
            {
               await CreateTagPositionPointDrawable(ndcPosition, null, View?.ViewMode == ViewMode.Planimetry, IsMinimap, CanSetPosition);
            }

            if (View.ViewMode == ViewMode.Planimetry)
            {
               await Scene.Add(tagPositionPointDrawable, Scene.Overlay2DScene);
            }
            else
            {
               await Scene.Add(tagPositionPointDrawable, Scene.ImageScene);
            }
         }
      }
      finally
      {
         tagPositionSearchDrawableSemaphore.Release();
      }

      RequestRedraw();
   }

   #endregion

   #region OnViewerReady

   /// <summary>
   /// Flat assets clear their tags and then reload them, spherical assets sync hotspots and raise
   /// the ready event, and any other asset does nothing.
   /// </summary>
   private async Task HandleViewerReady()
   {
      if (IsAssetFlat)
      {
         await FlatImageViewer.ViewerHotspotEngine.ClearAllTags();
         await FlatImageViewer.LoadTagHotspots();
         HotspotStateHasChanged();
      }
      else if (IsAssetSpherical)
      {
         await SyncHotspotsAsync();
         OnSphericalViewerReady?.Invoke(this, EventArgs.Empty);
      }
   }

   #endregion

   #region ImageResource

   /// <summary>
   /// Looks the node up through JavaScript interop in the image scene and returns its name.
   /// </summary>
   private async Task<string> GetNodeNameById(int id)
   {
      return await R2SViewerInterop.Reference.InvokeAsync<string>(
         "getNodeNameById",
         Scene.ImageScene.Reference,
         id);
   }

   #endregion
}
