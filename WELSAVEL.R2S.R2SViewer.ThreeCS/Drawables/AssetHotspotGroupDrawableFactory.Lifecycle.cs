/*
 * Makes markers for groups of asset hotspots and owns the geometries and materials they share. The
 * constructor keeps the interop, the viewer id and the camera accessor; CreateDrawableFor passes
 * the chunk index, position and hotspots on, and Dispose releases the shared resources and clears
 * the initialised flag so the next marker builds them again.
 */
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class AssetHotspotGroupDrawableFactory : IDisposable
    {
        public AssetHotspotGroupDrawableFactory(Interop.R2SViewerInterop r2sViewerInterop, string viewerId, Func<ICamera> getCameraFunc)
        {
            R2SViewerInterop = r2sViewerInterop;
            interop = r2sViewerInterop;
            Three = r2sViewerInterop.Three;
            this.viewerId = viewerId;
            this.getCameraFunc = getCameraFunc;
        }

        public async Task<IHotspotMarker> CreateDrawableFor(IList<IHotspot> hotspots, int chunkIndex, WELSAVEL.R2S.Core.DataTransfer.Vector3D position)
        {
            // The created drawable is cast to IHotspotMarker; an object of another type would
            // throw here.
            return (IHotspotMarker)await CreateDrawableAsync(chunkIndex, position, hotspots);
        }

        /// <summary>
        /// Releases the geometries and materials the markers share; they are made again for the next marker.
        /// </summary>
        public void Dispose()
        {
            foreach (IAsyncDisposable? item in new IAsyncDisposable?[] { BaseShapeFillGeometry, BaseShapeBorderGeometry, BaseShapeFillMaterial, BaseShapeBorderMaterial })
            {
                // Each DisposeAsync is started without being awaited, so Dispose returns before
                // the release finishes; null entries are skipped.
                _ = item?.DisposeAsync();
            }

            isInitialised = false;
        }
    }
}
