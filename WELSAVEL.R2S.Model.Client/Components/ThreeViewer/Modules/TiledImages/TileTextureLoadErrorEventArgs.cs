/*
 * Bundles the tile that failed and the exception raised while loading its texture. Both are fixed
 * at construction and exposed read-only to whoever handles the failure.
 */
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages
{
    public class TileTextureLoadErrorEventArgs
    {
        private readonly TileInfo tileInfo;

        private readonly Exception exception;

        public TileTextureLoadErrorEventArgs(TileInfo tileInfo, Exception exception)
        {
            this.tileInfo = tileInfo;
            this.exception = exception;
        }

        public TileInfo TileInfo => tileInfo;

        public Exception Exception => exception;
    }
}
