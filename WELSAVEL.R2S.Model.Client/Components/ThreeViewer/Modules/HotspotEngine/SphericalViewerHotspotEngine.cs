/*
 * Places asset and tag hotspot markers around the view position of the dome scene. Each marker's
 * pan and tilt are turned into a point 2 units from the view position. Hotspots are first appended
 * to the inherited AllAssetHotspots and AllTagHotspots lists and then filtered. The factories turn
 * them into markers, which are added in one batch to a per-kind HotspotCollectionDrawable. One
 * semaphore guards asset and tag generation, so collection setup and batch adds never overlap. The
 * Regenerate methods clear the scene, build a new collection and rebuild every stored hotspot.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    using Codify.Common.Utility;
    using WELSAVEL.R2S.Core.DataTransfer;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
    using HotspotMarkerType = WELSAVEL.R2S.R2SViewer.Core.Drawables.HotspotMarkerType;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
    using System.Numerics;

    public class SphericalViewerHotspotEngine : ViewerHotspotEngine, ISphericalViewerHotspotEngine
    {
        private readonly AssetHotspot2DDrawableFactory assetHotspot2DDrawableFactory;
        private readonly AssetHotspot3DDrawableFactory assetHotspot3DDrawableFactory;
        /// <summary>
        /// Created with a count of 1 and awaited by both GenerateAssetHotspots and
        /// GenerateTagHotspots, so an asset batch and a tag batch run one after the other, never at
        /// the same time.
        /// </summary>
        private SemaphoreSlim semaphoreSlim;

        /// <summary>
        /// Markers belong to the dome scene; this is null while Viewer is null.
        /// </summary>
        public override ThreeCS.Scene TargetScene { get => Viewer?.DomeScene; }

        public AssetHotspot2DDrawableFactory AssetHotspot2DDrawableFactory { get => assetHotspot2DDrawableFactory; }

        public AssetHotspot3DDrawableFactory AssetHotspot3DDrawableFactory { get => assetHotspot3DDrawableFactory; }

        public SphericalViewerHotspotEngine(ThreeViewer viewer, TagHotspot3DDrawableFactory tagHotspot3DDrawableFactory,
            AssetHotspot2DDrawableFactory assetHotspot2DDrawableFactory, AssetHotspot3DDrawableFactory assetHotspot3DDrawableFactory)
            : base(viewer, tagHotspot3DDrawableFactory)
        {
            this.assetHotspot2DDrawableFactory = assetHotspot2DDrawableFactory;
            this.assetHotspot3DDrawableFactory = assetHotspot3DDrawableFactory;
            this.semaphoreSlim = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Gets the point at the given pan and tilt (of the world), the given distance from the view position.
        /// </summary>
        public override Vector3D GetCoordsFromPanAndTilt(double? xOrPan, double? yOrTilt, double radius = 1)
        {
            // A missing pan or tilt counts as 0, and the direction is added to the view position,
            // so the point follows wherever the view is.
            var direction = new WELSAVEL.R2S.Mathematics.SphericalCoordinate(xOrPan ?? 0, yOrTilt ?? 0, radius).ToVector3D();
            return Viewer.View.Position + direction;
        }

        internal override Vector3D? TransformAssetHotspotPosition(double? referenceAngle, Hotspot assetHotspot)
        {
            // Shifts the pan by the reference angle: a pan of 90 with a reference of 30 is placed
            // at pan 60, and a null reference leaves the pan unchanged.
            return GetCoordsFromPanAndTilt(assetHotspot.XOrPan - (referenceAngle ?? 0), assetHotspot.YOrTilt, 2.0);
        }

        internal override Vector3D? TransformTagHotspotPosition(double? referenceAngle, TagHotspot tagHotspot)
        {
            return GetCoordsFromPanAndTilt(tagHotspot.XOrPan - (referenceAngle ?? 0), tagHotspot.YOrTilt, 2.0);
        }

        protected override void SetAndPrepareAssetHotspots(IEnumerable<Hotspot> hotspots)
        {
            // 2D hotspots get their position from pan and tilt when they are generated.
            ((ICollection<Hotspot>)AllAssetHotspots).AddRange(hotspots);
        }

        protected override Task GenerateAssetHotspotsTask(CancellationToken ct) => GenerateAssetHotspots(AssetHotspots, ct);

        protected override Task GenerateTagHotspotsTask(CancellationToken ct) => GenerateTagHotspots(TagHotspots, ct);

        protected override void SetAndPrepareTagHotspots(IEnumerable<TagHotspot> tagHotspots)
        {
            // Empty input returns early and leaves the stored list unchanged.
            if (!tagHotspots.Any())
                return;
            foreach (TagHotspot tagHotspot in tagHotspots)
            {
                // Only tag hotspots with a TagHotspotId get a position here, with no reference
                // angle. Others keep their existing Position, and if that is null
                // GenerateTagHotspot skips them.
                if (tagHotspot.TagHotspotId.HasValue)
                {
                    tagHotspot.Position = GetCoordsFromPanAndTilt(tagHotspot.XOrPan, tagHotspot.YOrTilt, 2.0);
                }
            }
            ((ICollection<TagHotspot>)AllTagHotspots).AddRange(tagHotspots);
        }

        public async Task AddAllAssetHotspots(IEnumerable<Hotspot> hotspots)
        {
            // Steps run in order: store everything, filter only the new items for display,
            // re-filter the full list (its result is discarded), then build markers for the
            // filtered new items. CancellationToken.None means this cannot be cancelled.
            SetAndPrepareAssetHotspots(hotspots);
            hotspots = FilterAssetHotspots(hotspots, false);
            FilterAllAssetHotspots(out _, false);
            await GenerateAssetHotspots(hotspots, CancellationToken.None);

        }

        public async Task AddAllTagHotspots(IEnumerable<TagHotspot> tagHotspots)
        {
            SetAndPrepareTagHotspots(tagHotspots);
            tagHotspots = FilterTagHotspots(tagHotspots);
            FilterAllTagHotspots(out _);
            await GenerateTagHotspots(tagHotspots, CancellationToken.None);
        }

        protected async Task GenerateAssetHotspot(Dictionary<(HotspotMarkerType,int), IHotspotMarker> toAddQueue, Hotspot hotspot, CancellationToken ct)
        {
            //Hotspot coord
            Vector3D coord = hotspot.Position ?? GetCoordsFromPanAndTilt(hotspot.XOrPan, hotspot.YOrTilt, 2.0);

            // Hotspots whose point lies within 0.3 of the view position are dropped. A computed
            // point sits 2 units away, so this mostly affects hotspots that already carry a
            // Position.
            if (Viewer.IsDisposed || Vector3D.Distance(Viewer.View.Position, coord) < 0.3f)
                return;

            IHotspotMarker hs = null;
            if (!hotspot.Is2D) // Hotspot.Is2D: the target is a spherical viewpoint, drawn as a 2D marker
            {
                hs = await AssetHotspot3DDrawableFactory.CreateDrawableFor(hotspot, coord);
            }
            else
            {
                hs = await AssetHotspot2DDrawableFactory.CreateDrawableFor(hotspot, coord);
            }

            // Checked after the factory await. On cancellation the exception leaves
            // GenerateAssetHotspots through its finally block, so nothing from this batch is added
            // to the collection.
            ct.ThrowIfCancellationRequested();

            HotspotMarkerType hotspotMarkerType = hotspot.HotspotId.HasValue ? HotspotMarkerType.Hotspot : HotspotMarkerType.Attachment;
            // The key is (Hotspot, HotspotId), or else (Attachment, TargetAssetId). Dictionary.Add
            // throws if two hotspots in one batch share a key, and the Value access throws if both
            // ids are null.
            int id = hotspot.HotspotId.HasValue ? hotspot.HotspotId.Value.Value : hotspot.TargetAssetId.Value.Value;
            toAddQueue.Add((hotspotMarkerType, id), hs);
        }

        public async Task GenerateAssetHotspots(IEnumerable<Hotspot> newHotspots, CancellationToken ct)
        {
            // Markers are collected here and handed to the collection in a single Add call.
            Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue = new Dictionary<(HotspotMarkerType, int), IHotspotMarker>();

            await semaphoreSlim.WaitAsync();
            try
            {
                // The collection is created lazily when it has neither an object nor markers, so
                // the first batch sets up the container before adding to it.
                if (AssetHotspotCollectionDrawable.CollectionObject == null && AssetHotspotCollectionDrawable.MarkersById.Count == 0)
                {
                    AssetHotspotCollectionDrawable = await RegenerateHotspotCollectionDrawable();
                    await AssetHotspotCollectionDrawable.AddToThreeScene(TargetScene);
                }

                foreach (var hotspot in newHotspots)
                {
                    await GenerateAssetHotspot(toAddQueue, hotspot, ct);
                }
                await AssetHotspotCollectionDrawable.Add(toAddQueue);
            }
            finally
            {
                semaphoreSlim.Release();
            }
            // The redraw is requested after the semaphore is released.
            Viewer?.RequestRedraw();
        }

        public async Task RegenerateAllAssetHotspots(CancellationToken ct)
        {
            // The old markers are cleared first, then a new collection is added to the dome scene
            // before the full stored list is regenerated into it.
            await ClearAssetHotspotsFromScene(true);
            AssetHotspotCollectionDrawable = await RegenerateHotspotCollectionDrawable();
            await Viewer.Scene.Add(AssetHotspotCollectionDrawable, TargetScene);
            await GenerateAssetHotspots(AllAssetHotspots, ct);
        }

        protected async Task GenerateTagHotspot(Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue, TagHotspot tagHotspot, CancellationToken ct)
        {
            //Hotspot coord
            if (tagHotspot.Position is not null)
            {
                var coord = tagHotspot.Position.Value;

                var ht = await TagHotspot3DDrawableFactory.CreateDrawableFor(tagHotspot, coord);

                ct.ThrowIfCancellationRequested();

                // The key is (TagHotspot, TagHotspotId), or else (Tag, TagId). A duplicate key
                // within one batch makes toAddQueue.Add throw.
                var id = tagHotspot.TagHotspotId.HasValue ? (HotspotMarkerType.TagHotspot, tagHotspot.TagHotspotId.Value.Value) : (HotspotMarkerType.Tag, tagHotspot.TagId.Value.Value);
                toAddQueue.Add(id, ht);
            }
        }

        public async Task GenerateTagHotspots(IEnumerable<TagHotspot> newTags, CancellationToken ct)
        {
            Dictionary<(HotspotMarkerType,int), IHotspotMarker> toAddQueue = new Dictionary<(HotspotMarkerType, int), IHotspotMarker>();

            await semaphoreSlim.WaitAsync();
            try
            {
                if (TagHotspotCollectionDrawable.CollectionObject == null && TagHotspotCollectionDrawable.MarkersById.Count == 0)
                {
                    TagHotspotCollectionDrawable = await RegenerateHotspotCollectionDrawable();
                    await TagHotspotCollectionDrawable.AddToThreeScene(TargetScene);
                }

                foreach (var hotspot in newTags)
                {
                    await GenerateTagHotspot(toAddQueue, hotspot, ct);


                }
                await TagHotspotCollectionDrawable.Add(toAddQueue);
            }
            finally
            {
                semaphoreSlim.Release();
            }

            // The current selection is applied again through SelectTag once the new markers exist.
            if (Viewer.SelectedTagId.HasValue)
            {
                await Viewer.SelectTag(Viewer.SelectedTagId.Value);
            }

            // Unlike the asset path, Viewer is not null-checked here.
            Viewer.RequestRedraw();
        }

        public async Task RegenerateAllTagHotspots(CancellationToken ct)
        {
            await ClearTagHotspotsFromScene(true);
            TagHotspotCollectionDrawable = await RegenerateHotspotCollectionDrawable();
            await Viewer.Scene.Add(TagHotspotCollectionDrawable, TargetScene);
            await GenerateTagHotspots(AllTagHotspots, ct);
        }

        private async Task<HotspotCollectionDrawable> RegenerateHotspotCollectionDrawable()
        {
            // An empty Three.js Object3D serves as the container that the collection drawable
            // wraps.
            var collection = await ThreeCS.Object3D.CreateAsync(Viewer.Three);

            return new HotspotCollectionDrawable(collection);
        }
    }
}
