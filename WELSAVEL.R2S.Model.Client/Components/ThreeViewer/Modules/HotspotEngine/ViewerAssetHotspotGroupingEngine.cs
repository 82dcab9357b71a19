/*
 * Supplies the asset-specific parts of hotspot grouping to the inherited grouping logic: a fixed
 * group draw distance, a drawable for a single hotspot and a drawable for a group of hotspots.
 * Each kind of drawable comes from its own factory, which is created from the parent viewer the
 * first time it is needed and disposed when it is replaced.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    /// <summary>
    /// Groups asset hotspots and creates their drawables.
    /// </summary>
    internal class ViewerAssetHotspotGroupingEngine : ViewerHotspotGroupingEngineBase<Hotspot>
    {
        /// <summary>
        /// Static, so every instance of this engine reports the same draw distance of 25.
        /// </summary>
        private static readonly float groupDrawDistance = 25f;

        internal ViewerAssetHotspotGroupingEngine(ViewerHotspotEngine parent) : base(parent)
        {
        }

        /// <summary>
        /// Both fields stay null until their property is first read, so the parent viewer only has
        /// to be ready by the first draw, not at construction.
        /// </summary>
        private AssetHotspotGroupDrawableFactory hotspotGroupDrawableFactory;
        private AssetHotspot2DDrawableFactory assetHotspot2DDrawableFactory;

        private AssetHotspotGroupDrawableFactory HotspotGroupDrawableFactory
        {
            get
            {
                if (hotspotGroupDrawableFactory == null)
                {
                    hotspotGroupDrawableFactory = new AssetHotspotGroupDrawableFactory(Parent.Viewer.R2SViewerInterop, Parent.Viewer.Id, Parent.Viewer.GetOverlayCamera);
                }

                return hotspotGroupDrawableFactory;
            }
            set
            {
                // Only a different instance replaces the factory, so reassigning the current one
                // never disposes it while in use; assigning null disposes it and the next read
                // builds a new one.
                if (hotspotGroupDrawableFactory != value)
                {
                    if (hotspotGroupDrawableFactory != null)
                    {
                        hotspotGroupDrawableFactory.Dispose();
                    }

                    hotspotGroupDrawableFactory = value;
                }
            }
        }

        private AssetHotspot2DDrawableFactory AssetHotspot2DDrawableFactory
        {
            get
            {
                if (assetHotspot2DDrawableFactory == null)
                {
                    // The icon loader lambda forwards each name and size request to the parent
                    // viewer's GetAssetIcon.
                    assetHotspot2DDrawableFactory = new AssetHotspot2DDrawableFactory(Parent.Viewer.R2SViewerInterop, Parent.Viewer.Id, true, false, Parent.Viewer.GetOverlayCamera, Parent.Viewer.GetAssetIconResourceName, async (name, size) => await Parent.Viewer.GetAssetIcon(name, size));
                }

                return assetHotspot2DDrawableFactory;
            }
            set
            {
                if (assetHotspot2DDrawableFactory != value)
                {
                    if (assetHotspot2DDrawableFactory != null)
                    {
                        assetHotspot2DDrawableFactory.Dispose();
                    }

                    assetHotspot2DDrawableFactory = value;
                }
            }
        }

        /// <summary>
        /// The draw distance to use for the group drawables.
        /// </summary>
        protected override float GroupDrawDistance
        {
            get
            {
                return ViewerAssetHotspotGroupingEngine.groupDrawDistance;
            }
        }

        /// <inheritdoc/>
        protected override async Task<IHotspotMarker> CreateHotspotDrawable(Hotspot hotspot, Vector3D position, ThreeCS.ICamera? camera = null)
        {
            // The camera argument is not used; only the hotspot and its position reach the
            // factory.
            return await AssetHotspot2DDrawableFactory.CreateDrawableFor(hotspot, position);
        }

        /// <inheritdoc/>
        protected override async Task<IHotspotMarker> CreateHotspotGroupDrawable(IList<IHotspot> hotspots, int chunkIndex, Vector3D position)
        {
            // The chunk index is passed on unchanged to the group factory along with the hotspots.
            return await HotspotGroupDrawableFactory.CreateDrawableFor(hotspots, chunkIndex, position);
        }
    }
}
