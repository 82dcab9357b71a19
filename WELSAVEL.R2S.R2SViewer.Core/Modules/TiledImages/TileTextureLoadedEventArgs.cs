/*
 * Event data pairing a tile with its texture URI and cancellation token.
 */
using System;
using System.Threading;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public partial class TileTextureLoadedEventArgs : EventArgs
{
	public TileInfo TileInfo { get; }
	public Uri TextureUri { get; }
	public CancellationToken CancellationToken { get; }
}
