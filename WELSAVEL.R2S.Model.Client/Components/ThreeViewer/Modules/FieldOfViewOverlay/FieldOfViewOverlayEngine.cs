/*
 * Keeps a field-of-view cone on a flat plan scene in step with the view reported by another
 * viewer. SetAssetPlanDetails and both Set overloads only store state and mark the origin as
 * dirty. TryUpdateFovOverlay then resolves the origin lazily through TryUpdateOriginHotspot and
 * positions the cone. The origin comes from an explicit position when the plan details are
 * complete, otherwise from the hotspot whose target asset matches OriginAssetId. No update takes
 * effect until RecreateFovOverlay or GenerateFovCone has created the cone and plan details have
 * been set.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using Microsoft.JSInterop;
using ThreeCS.Lights;
using ThreeCS.Math;
using ThreeCS.Objects;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.FieldOfViewOverlay;

public class FieldOfViewOverlayEngine
{
   /// <summary>
   /// Used for origins given as a position, and as the fallback when the target asset has no
   /// placement config; it is divided by measurementScale before drawing.
   /// </summary>
   private const float DefaultHotspotRadius = 5f;
   private static readonly float drawDistance;

   public event EventHandler<Vector3D>               OnOriginFound;

   public          AssetId?               OriginAssetId    { get; private set; }
   public          AssetPlanDetails       AssetPlanDetails { get; private set; }
   public          Vector3D?              OriginPosition   { get; private set; }
   private         IEnumerable<Hotspot>?  hotspots         { get; set; }
   private         ThreeCS.Three          Three            => TargetScene.Three;
   private         ThreeCS.Scene          TargetScene      => viewer.FlatImageViewer.Scene;


   private readonly ThreeViewer viewer;

   private FovHotspotDrawable?         fovCone;
   
   /// <summary>
   /// Plan coordinate of the cone's apex; null when no origin could be resolved, which keeps the
   /// cone out of the scene.
   /// </summary>
   private Vector2D?                   origin;
   private double?                     pan;
   private double?                     fieldOfViewAngle;
   private double?                      measurementScale;
   private double?                      hotspotRadius;
   /// <summary>
   /// Set when a new origin is resolved, so that OnOriginFound is raised once, on the next
   /// successful update.
   /// </summary>
   private bool                        shouldUpdateViewerPosition;
   private ViewMode?                   viewMode;
   
   /// <summary>
   /// Cleared only after an origin is resolved; a failed hotspot lookup leaves it set, so the next
   /// update tries again.
   /// </summary>
   private bool                       shouldUpdateOrigin;
   
   private FovHotspotDrawableFactory  fovHotspotFactory;

   public FieldOfViewOverlayEngine(ThreeViewer viewer)
   {
      this.viewer = viewer;
      fovHotspotFactory = new FovHotspotDrawableFactory(viewer.Three);
   }

   /// <summary>
   /// The hotspot objects are changed in place: XOrPan and YOrTilt are overwritten with plan
   /// coordinates built from the current AssetPlanDetails. Hotspots without a Position keep their
   /// values, and later plan details do not transform these hotspots again.
   /// </summary>
   public void Set(IEnumerable<Hotspot> hotspots)
   {
      this.hotspots = hotspots;
      var referenceAngleRadians = viewer.ActiveViewer.AssetView?.ReferenceAngleRadians;
      foreach (var hotspot in hotspots)
      {
         if (hotspot.Position.HasValue is false) continue;
         var transformedPositon = FlatImagePositionUtility.TransformPosition(referenceAngleRadians, AssetPlanDetails, hotspot.Position.Value);
         hotspot.XOrPan = transformedPositon.X;
         hotspot.YOrTilt = transformedPositon.Y;
      }
      shouldUpdateOrigin = true;
   }
   
   public async Task RecreateFovOverlay(IJSRuntime jsRuntime)
   {
      // An existing cone is removed first, so this method leaves only one cone in the scene.
      if (fovCone is not null)
      {
         await viewer.Scene.Remove(fovCone, TargetScene);
         fovCone = null;
      }
      if (fovCone is null)
      {
         var flatFovCone     = await fovHotspotFactory.CreateDrawableFor(0.2f, drawDistance, TargetScene);
         fovCone             = flatFovCone;
         await viewer.Scene.Add(fovCone, TargetScene);
      }

      await TryUpdateFovOverlay(jsRuntime);
   }

   private async Task TryUpdateFovOverlay(IJSRuntime jsRuntime)
   {
      // Without a cone or plan details nothing happens, and the dirty origin flag stays set for a
      // later call.
      if (fovCone is null || AssetPlanDetails is null) return;
      await TryUpdateOriginHotspot(jsRuntime);
      if (origin is null || pan is null || fieldOfViewAngle is null || viewMode is null)
      {
         // The cone is taken out of the scene, but the field keeps it, so a later complete update
         // can position it again.
         await (fovCone?.RemoveFromThreeScene(TargetScene) ?? Task.CompletedTask);
         return;
      }
      var referenceAngle      = viewer.FlatImageViewer?.AssetView?.ReferenceAngleRadians ?? 0;
      // Pan is made relative to the plan's reference angle: a pan of 1.5 rad with a reference of
      // 0.5 gives 1.0. Without a flat viewer or asset view, the reference is 0.
      var finalPan            = pan.Value - referenceAngle;
      // Example: a radius of 5 with a measurementScale of 2 gives 2.5.
      var finalHotspotRadius  = hotspotRadius.Value / measurementScale.Value;
      // SetPosition reports through overlayRequiresRedraw whether the viewer must be asked to
      // redraw.
      fovCone.SetPosition(finalPan, fieldOfViewAngle.Value, finalHotspotRadius, origin.Value, viewMode.Value, out var overlayRequiresRedraw);
      if (shouldUpdateViewerPosition)
      {
         OnOriginFound?.Invoke(this, new Vector3D(origin.Value.X, origin.Value.Y, 0));
         shouldUpdateViewerPosition = false;
      }
      if(overlayRequiresRedraw) viewer.RequestRedraw();
   }

   private async Task TryUpdateOriginHotspot(IJSRuntime jsRuntime)
   {
      if (shouldUpdateOrigin is false) return;
      if (viewer.IsDisposed) return;
      // An explicit position takes precedence over the asset id, but only when the plan has the
      // centre and scale values the transform needs.
      if (OriginPosition is not null &&
          AssetPlanDetails is { PlanCenterX: not null, PlanCenterY: not null, MeasurementScale2D: not null })
      {
         origin = FlatImagePositionUtility.TransformPosition(viewer.FlatImageViewer.AssetView.ReferenceAngleRadians, AssetPlanDetails, OriginPosition.Value);
         hotspotRadius = DefaultHotspotRadius;
      }
      else if (OriginAssetId.HasValue && hotspots?.Any() is true)
      {
         var pin = hotspots.FirstOrDefault(h => h.TargetAssetId == OriginAssetId.Value);
         if (pin is null)
         {
            origin = null;
            return;
         }
         // These are the plan coordinates already written by Set(hotspots).
         origin = new Vector2D(pin.XOrPan!.Value, pin.YOrTilt!.Value);
         var originAsset = await pin?.GetTargetAsset();
         var assetConfig = originAsset is null ? null : await originAsset.GetAssetHotspotPlacementConfig();
         hotspotRadius = assetConfig?.HotspotRadius ?? DefaultHotspotRadius;
      }
      else
      {
         origin = null;
         return;
      }
      shouldUpdateViewerPosition = true;
      shouldUpdateOrigin = false;
   }

   public async Task Set(AssetId? assetId, Vector3D? position, double? pan, double? fieldOfView, ViewMode? viewMode, IJSRuntime jsRuntime)
   {
      // The origin is marked dirty only when the asset id or position changes, while pan, field of
      // view and mode are replaced and the cone is updated on every call.
      if (assetId.Equals(OriginAssetId) is false || OriginPosition != position)
      {
         OriginPosition = position;
         OriginAssetId = assetId;
         shouldUpdateOrigin = true;
      }
      this.pan = pan;
      fieldOfViewAngle = fieldOfView;
      this.viewMode = viewMode;
      await TryUpdateFovOverlay(jsRuntime);
   }

   /// <summary>
   /// The view of the other (spherical) viewer has changed: move the field-of-view cone (the older name of <see cref="Set(AssetId?, Vector3D?, double?, double?, ViewMode?, IJSRuntime)"/>).
   /// </summary>
   public Task ViewChanged(AssetId? assetId, Vector3D? position, double? pan, double? fieldOfView, ViewMode? viewMode, IJSRuntime jsRuntime) =>
      Set(assetId, position, pan, fieldOfView, viewMode, jsRuntime);

   public void SetAssetPlanDetails(AssetPlanDetails assetPlanDetails)
   {
      AssetPlanDetails = assetPlanDetails;
      // A missing, zero or negative scale becomes 1, so the radius division in TryUpdateFovOverlay
      // never divides by zero.
      measurementScale = assetPlanDetails?.MeasurementScale2D is > 0 ? assetPlanDetails.MeasurementScale2D : 1;
      shouldUpdateOrigin = true;
   }

   /// <summary>
   /// Draws the field of view cone of the minimap again.
   /// </summary>
   public Task GenerateFovCone(IJSRuntime jsRuntime, CancellationToken ct)
   {
      // A cancelled token throws before any scene change; cancellation is not checked once
      // recreation has started.
      ct.ThrowIfCancellationRequested();
      return RecreateFovOverlay(jsRuntime);
   }

   /// <summary>
   /// Forgets the origin and hotspots and removes the cone.
   /// </summary>
   public void Clear()
   {
      hotspots = null;
      OriginAssetId = null;
      OriginPosition = null;
      origin = null;
      if (fovCone is not null)
      {
         // The field is cleared before the removal starts, so later updates see no cone; the
         // removal task is not awaited. Pan, field of view, view mode and plan details are kept.
         var cone = fovCone;
         fovCone = null;
         _ = viewer.Scene.Remove(cone, TargetScene);
      }
   }
}
