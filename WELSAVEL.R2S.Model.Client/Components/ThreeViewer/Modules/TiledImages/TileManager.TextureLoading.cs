namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages
{
    using Microsoft.JSInterop;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using WELSAVEL.R2S.Core.Client.Properties;
    using WELSAVEL.R2S.Model.Assets;
    using WELSAVEL.R2S.R2SViewer.Core;
    using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
    using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

    public partial class TileManager
    {
        /// <summary>
        /// Creates a tile manager that loads the tiles of <paramref name="asset"/> into the faces of <paramref name="container"/>.
        /// </summary>
        public TileManager(
            ServerSettings serverSettings,
            ThreeCS.IThree three,
            R2SViewerInterop r2SViewerInterop,
            Asset asset,
            float imageSplitRatio,
            IView view,
            ITileContainer container,
            ThreeCS.Loaders.ExrLoader exrLoader,
            TileGeometryCache tileGeometryCache)
        {
            this.Three = three;
            this.R2SViewerInterop = r2SViewerInterop;
            this.Container = container;
            this.ExrLoader = exrLoader;
            this.TileGeometryCache = tileGeometryCache;
            // Spherical assets get no background quads and use a different render order.
            this.isSpherical = asset.IsSpherical;
            // ToDictionary throws if two face drawables report the same face.
            this.facesByFaceNumber = container.Children.OfType<FaceDrawable>().ToDictionary(face => face.Face);
            // Keys are lower-cased image addresses. The JS callbacks lower-case too, so addresses
            // differing only in case still match.
            this.loadedTileReferenceDictionary = new Dictionary<string, (TileInfo TileInfo, TileImageDrawable? LoadedTileDrawable)>();
            this.TileLoader = new TileLoader(serverSettings.ServerUrl, view, asset, imageSplitRatio);
            this.TileLoader.TileTextureLoaded += this.OnTileTextureLoaded;
            // Passed to JS so it can call TextureImageLoaded and TextureImageLoadFailed. It is
            // released in Dispose.
            this.dotNetObjectReference = DotNetObjectReference.Create(this);
        }

        /// <inheritdoc />
        public void QueueTiles(List<TileInfo> tiles, CancellationToken ct)
        {
            this.TileLoader.QueueTiles(tiles, ct);
        }

        /// <summary>
        /// Called from JS when the image of a tile texture has been loaded.
        /// </summary>
        /// <param name="url">The address of the tile image.</param>
        [JSInvokable]
        public async Task TextureImageLoaded(string url)
        {
            // An unknown address, or a quad still being made, means the callback is ignored.
            if (!this.loadedTileReferenceDictionary.TryGetValue(url.ToLowerInvariant(), out var loadedTile) || loadedTile.LoadedTileDrawable is null)
            {
                return;
            }

            // Parent tidying runs before the events, so listeners see the parent already removed
            // once enough children are in.
            await this.TidyParentChildren(loadedTile.TileInfo, loadedTile.LoadedTileDrawable);
            this.TileImageLoaded?.Invoke(this, loadedTile.TileInfo);
            this.RedrawRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called from JS when the image of a tile texture could not be loaded.
        /// </summary>
        /// <param name="url">The address of the tile image.</param>
        /// <param name="message">Why loading failed.</param>
        [JSInvokable]
        public void TextureImageLoadFailed(string url, string message)
        {
            // Removing the entry lets a later queue add this tile again.
            if (this.loadedTileReferenceDictionary.Remove(url.ToLowerInvariant(), out var loadedTile))
            {
                this.OnTextureLoadError(loadedTile.TileInfo, new InvalidOperationException(message));
            }
        }

        private Task OnTextureLoaded(TileInfo tileInfo, Uri textureUri, CancellationToken ct)
        {
            return this.AddTile(tileInfo, textureUri, ct);
        }

        private void OnTextureLoadError(TileInfo tileInfo, Exception exception)
        {
            this.TextureLoadError?.Invoke(this, new TileTextureLoadErrorEventArgs(tileInfo, exception));
        }

        /// <summary>
        /// Releases the reference the JS texture loader calls back on, and the semaphore.
        /// </summary>
        public void Dispose()
        {
            dotNetObjectReference?.Dispose();
            tidyParentSemaphore.Dispose();
        }
    }
}
