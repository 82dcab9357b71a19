/*
 * Places asset and tag hotspots on a flat image drawn in the viewer's 2D overlay scene. Stored
 * hotspot positions are mapped to plan coordinates through FlatImagePositionUtility, using the
 * current AssetPlanDetails and the reference angle of the active asset view. Without plan details,
 * no plan position is produced. One grouping engine for assets and one for tags turn the prepared
 * hotspot sets into drawables. SetAssetPlanDetails must be called before preparation for positions
 * to be computed, and GenerateInitialHotspotsAndSetupScene clears the plan details and both
 * groupings.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    public class FlatImageViewerHotspotEngine : ViewerHotspotEngine
    {
        private AssetPlanDetails? assetPlanDetails;
        public AssetPlanDetails? AssetPlanDetails
        {
            get => assetPlanDetails;
            private set
            {
                assetPlanDetails = value;
            }
        }

        private static readonly double assetDrawDistance;
        private static readonly double tagDrawDistance;

        /// <summary>
        /// Hotspots are drawn into the overlay 2D scene, and this yields null when the viewer or
        /// its scene is not set.
        /// </summary>
        public override ThreeCS.Scene TargetScene => Viewer?.Scene?.Overlay2DScene;

        private readonly ViewerAssetHotspotGroupingEngine assetHotspotGroupingEngine;
        internal ViewerAssetHotspotGroupingEngine AssetHotspotGroupingEngine { get => assetHotspotGroupingEngine; }

        private readonly ViewerTagHotspotGroupingEngine tagHotspotGroupingEngine;
        internal ViewerTagHotspotGroupingEngine TagHotspotGroupingEngine { get => tagHotspotGroupingEngine; }

        internal FlatImageViewerHotspotEngine(ThreeViewer viewer, TagHotspot3DDrawableFactory tagHotspot3DDrawableFactory)
            : base(viewer, tagHotspot3DDrawableFactory)
        {
            // Both grouping engines receive this engine and are created once, since the fields are
            // readonly.
            this.assetHotspotGroupingEngine = new ViewerAssetHotspotGroupingEngine(this);
            this.tagHotspotGroupingEngine = new ViewerTagHotspotGroupingEngine(this);
        }

        public void SetAssetPlanDetails(AssetPlanDetails? assetPlanDetails)
        {
            AssetPlanDetails = assetPlanDetails;
        }

        /// <summary>
        /// On a plan, pan and tilt are the plan coordinates.
        /// </summary>
        public override Vector3D GetCoordsFromPanAndTilt(double? xOrPan, double? yOrTilt, double radius = 1)
        {
            // A missing coordinate becomes 0 and z is always 0, so (3.5, null) gives (3.5, 0, 0).
            // The radius is ignored.
            return new Vector3D(xOrPan ?? 0, yOrTilt ?? 0, 0);
        }

        internal override Vector3D? TransformAssetHotspotPosition(double? referenceAngle, Hotspot assetHotspot)
        {
            return TransformPosition(referenceAngle, assetHotspot.Position);
        }

        internal override Vector3D? TransformTagHotspotPosition(double? referenceAngle, TagHotspot tagHotspot)
        {
            return TransformPosition(referenceAngle, tagHotspot.Position);
        }

        /// <summary>
        /// Shared by the asset and tag paths. It returns null when the hotspot has no stored
        /// position or no plan details are set, and otherwise flattens the plan result onto z = 0.
        /// </summary>
        private Vector3D? TransformPosition(double? referenceAngle, Vector3D? position)
        {
            if (position is null || AssetPlanDetails is null)
            {
                return null;
            }

            var planPosition = FlatImagePositionUtility.TransformPosition(referenceAngle, AssetPlanDetails, position.Value);
            return new Vector3D(planPosition.X, planPosition.Y, 0);
        }

        private void SetTagHotspotPositionFromPanAndTilt(double? referenceAngle, TagHotspot tagHotspot)
        {
            // When no plan position can be computed, XOrPan and YOrTilt are left as they were.
            var planPosition = TransformTagHotspotPosition(referenceAngle, tagHotspot);
            if (planPosition is null)
            {
                return;
            }

            tagHotspot.XOrPan = planPosition.Value.X;
            tagHotspot.YOrTilt = planPosition.Value.Y;
        }

        public override async Task GenerateInitialHotspotsAndSetupScene()
        {
            await base.GenerateInitialHotspotsAndSetupScene();
            // Reset after the base call, so plan details must be supplied again through
            // SetAssetPlanDetails before positions can be transformed.
            AssetPlanDetails = null;
            AssetHotspotGroupingEngine?.Clear();
            TagHotspotGroupingEngine?.Clear();
        }

        public override async Task GenerateAssetHotspotsAndSetupScene(bool isGenerating)
        {
            await base.GenerateAssetHotspotsAndSetupScene(isGenerating);
            if (!isGenerating)
            {
                AssetHotspotGroupingEngine.TrySetHashCode(null);//Temporary forcing the hash. Hopefully do the job.
            }
        }

        public override async Task GenerateTagHotspotsAndSetupScene(bool hasHotspots)
        {
            await base.GenerateTagHotspotsAndSetupScene(hasHotspots);
            if (!hasHotspots)
            {
                TagHotspotGroupingEngine.TrySetHashCode(null);//Temporary forcing the hash. Hopefully do the job.
            }
        }

        protected override void SetAndPrepareAssetHotspots(IEnumerable<Hotspot> hotspots)
        {
            // The incoming sequence must be an ISet<Hotspot> or the cast throws. The set is stored
            // as is, so the loop below changes XOrPan and YOrTilt on the caller's hotspot objects.
            AllAssetHotspots = (ISet<Hotspot>)hotspots;
            // The angle, in radians, comes from the active viewer's asset view. It is null when
            // there is no asset view and is passed through to the transform.
            var referenceAngleRadians = Viewer.ActiveViewer.AssetView?.ReferenceAngleRadians;

            if (AllAssetHotspots == null || AllAssetHotspots?.Count == 0)
            {
                return;
            }

            // Every hotspot with a stored Position has its plan coordinates overwritten, unlike
            // tags, where only missing coordinates are filled in.
            foreach (var hotspot in AllAssetHotspots)
            {
                if (hotspot.Position != null)
                {
                    var rotatedCoordinates = TransformAssetHotspotPosition(referenceAngleRadians, hotspot);
                    hotspot.XOrPan = rotatedCoordinates.Value.X;
                    hotspot.YOrTilt = rotatedCoordinates.Value.Y;
                }
            }
        }

        protected override void SetAndPrepareTagHotspots(IEnumerable<TagHotspot> tagHotspots)
        {
            // ToHashSet copies the tags into a new set, dropping duplicates under the tag's
            // equality.
            AllTagHotspots = tagHotspots.ToHashSet();
            var referenceAngleRadians = Viewer.ActiveViewer.AssetView?.ReferenceAngleRadians;

            //This adjustment is needed for if a tag is added on runtime to determine a new position.
            foreach (var hotspot in AllTagHotspots)
            {
                // Only tags missing either coordinate are recomputed, and tags that already hold
                // both values keep them.
                if (hotspot.XOrPan is null || hotspot.YOrTilt is null)
                {
                    SetTagHotspotPositionFromPanAndTilt(referenceAngleRadians, hotspot);
                }
            }
        }

        protected override async Task GenerateAssetHotspotsTask(CancellationToken ct)
        {
            // Old asset drawables are removed before the grouping engine builds the new
            // collection, and the token is handed on to the grouping.
            await ClearAssetHotspotsFromScene(true);
            AssetHotspotCollectionDrawable = await AssetHotspotGroupingEngine.GenerateHotspotGroups(AssetHotspots, ct);
        }

        protected override async Task GenerateTagHotspotsTask(CancellationToken ct)
        {
            await ClearTagHotspotsFromScene(true);
            TagHotspotCollectionDrawable = await TagHotspotGroupingEngine.GenerateHotspotGroups(TagHotspots, ct);
            // After the tag drawables are rebuilt, the currently selected tag is selected again so
            // the selection applies to the new drawables.
            if (Viewer.SelectedTagId != null)
            {
                await Viewer.SelectTag(Viewer.SelectedTagId.Value);
            }
        }
    }
}
