/*
 * Holds the texture, material, mesh and label resources for one square tile of a tiled image, with
 * a plane geometry whose sides both equal the given size. DisposeAsync releases these resources
 * one at a time, awaiting each before the next, and sets each property to null after it is
 * released. Disposed becomes true only after every release has finished.
 */
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TileImageDrawable(double size, WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages.TileInfo tileInfo) : IDrawable, IAsyncDisposable
    {
        private readonly bool ownsMaterial = true;

        public ITexture Texture { get; set; }
        public IMaterial Material { get; set; }
        public Mesh Mesh { get; set; }
        public ITexture LabelTexture { get; set; }
        public IMaterial LabelMaterial { get; set; }
        public TileImageDrawable BackgroundTile { get; set; }
        public Mesh LabelMesh { get; set; }
        public TileInfo TileInfo { get; } = tileInfo;
        public bool Disposed { get; private set; } = false;
        public PlaneGeometry Geometry { get; } = new PlaneGeometry(size, size);

        public async ValueTask DisposeAsync()
        {
            // A second call returns at once. If an earlier release threw, Disposed is still false,
            // and a retry finds the properties already released set to null.
            if (Disposed) return;
            await TryDisposeAsync(Texture);
            Texture = null;

            if (ownsMaterial)
            {
                await TryDisposeAsync(Material);
                Material = null;
            }

            await TryDisposeAsync(Mesh);
            Mesh = null;

            await TryDisposeAsync(LabelTexture);
            LabelTexture = null;

            await TryDisposeAsync(LabelMaterial);
            LabelMaterial = null;

            await TryDisposeAsync(LabelMesh);
            LabelMesh = null;
            Disposed = true;
        }

        private async ValueTask TryDisposeAsync(IAsyncDisposable item)
        {
            // A null item gives a completed ValueTask, so properties that were never set are
            // skipped without a check at each call site.
            await (item?.DisposeAsync() ?? ValueTask.CompletedTask);
        }
    }
}
