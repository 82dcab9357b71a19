using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.SceneObjects;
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

        public override ThreeCS.Scene TargetScene { get; } = new FlatImageScene();

        private readonly ViewerAssetHotspotGroupingEngine assetHotspotGroupingEngine;
        internal ViewerAssetHotspotGroupingEngine AssetHotspotGroupingEngine { get => assetHotspotGroupingEngine; }

        private readonly ViewerTagHotspotGroupingEngine tagHotspotGroupingEngine;
        internal ViewerTagHotspotGroupingEngine TagHotspotGroupingEngine { get => tagHotspotGroupingEngine; }

        public override async Task GenerateInitialHotspotsAndSetupScene()
        {
            await base.GenerateInitialHotspotsAndSetupScene();
            AssetPlanDetails = null;
            AssetHotspotGroupingEngine?.Clear();
            TagHotspotGroupingEngine?.Clear();
        }

        public override async Task GenerateAssetHotspotsAndSetupScene(bool isGenerating)
        {
            await base.GenerateAssetHotspotsAndSetupScene(isGenerating);
            if (!isGenerating)
            {
                AssetHotspotGroupingEngine.TrySetHashCode();//Temporary forcing the hash. Hopefully do the job.
            }
        }

        public override async Task GenerateTagHotspotsAndSetupScene(bool hasHotspots)
        {
            await base.GenerateTagHotspotsAndSetupScene(hasHotspots);
            if (!hasHotspots)
            {
                TagHotspotGroupingEngine.TrySetHashCode();//Temporary forcing the hash. Hopefully do the job.
            }
        }

        protected override void SetAndPrepareAssetHotspots(IEnumerable<Hotspot> hotspots)
        {
            AllAssetHotspots = (ISet<Hotspot>)hotspots;
            var referenceAngleRadians = Viewer.ActiveViewer.AssetView?.ReferenceAngleRadians;

            if (AllAssetHotspots == null || AllAssetHotspots?.Count == 0)
            {
                return;
            }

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
            AllTagHotspots = tagHotspots.ToHashSet();
            var referenceAngleRadians = Viewer.ActiveViewer.AssetView?.ReferenceAngleRadians;

            //This adjustment is needed for if a tag is added on runtime to determine a new position.
            foreach (var hotspot in AllTagHotspots)
            {
                if (hotspot.XOrPan is null || hotspot.YOrTilt is null)
                {
                    SetTagHotspotPositionFromPanAndTilt(referenceAngleRadians, hotspot);
                }
            }
        }

        public override async Task GenerateAssetHotspots(CancellationToken ct)
        {
            await ClearAssetHotspotsFromScene(true);
            AssetHotspotCollectionDrawable = await AssetHotspotGroupingEngine.GenerateHotspotGroups(AssetHotspots, ct);
        }

        public override async Task GenerateTagHotspots(CancellationToken ct)
        {
            await ClearTagHotspotsFromScene(true);
            TagHotspotCollectionDrawable = await TagHotspotGroupingEngine.GenerateHotspotGroups(TagHotspots, ct);
            if (Viewer.SelectedTagId != null)
            {
                await Viewer.SelectTag(Viewer.SelectedTagId.Value);
            }
        }
    }
}
