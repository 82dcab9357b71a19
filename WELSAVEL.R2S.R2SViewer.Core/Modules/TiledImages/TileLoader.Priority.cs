using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public partial class TileLoader
{
	/// <summary>
	/// The distance between the priorities of two levels of detail.
	/// </summary>
	private const int LevelPriorityStep = 10;

	/// <summary>
	/// The queue and the position sets start empty. Loading capacity stays 0 until the consumer
	/// starts.
	/// </summary>
	public TileLoader(string serverUrl, IView view, Asset asset, float imageAspectRatio)
	{
		this.serverUrl = serverUrl;
		priorityQueue = new UpdatablePriorityQueue<TileInfo, int>();
		tilesInQueue = new HashSet<TilePosition>();
		RenderedItemPositions = new HashSet<TilePosition>();
		RemovedParentPositions = new HashSet<TilePosition>();
		View = view;
		Asset = asset;
		ImageAspectRatio = imageAspectRatio;
	}

	/// <summary>
	/// Gets the priority of a tile; lower values load first.
	/// A tile of level n has priority n * 10 while it is in view, that is while it or the tile it refines
	/// was rendered in the last frame. A tile out of view waits for the next level.
	/// Tiles of the lowest level are always in view, so that there is always a full image.
	/// </summary>
	protected virtual int GetPriority(TileInfo tileInfo, HashSet<TilePosition> renderedItemPositions)
	{
		var position = tileInfo.TilePosition;
		// A level 3 tile in view gets 30; out of view it gets 40, the same as an in-view level 4
		// tile.
		var priority = position.Level * LevelPriorityStep;
		if (position.Level == 0 || renderedItemPositions.Contains(position))
		{
			return priority;
		}

		var parentPosition = tileInfo.GetParentTilePosition();
		if (parentPosition.HasValue && renderedItemPositions.Contains(parentPosition.Value))
		{
			return priority;
		}

		return priority + LevelPriorityStep;
	}

	/// <summary>
	/// Hands the texture of a dequeued tile over to the listeners, which load it, and frees its loading slot.
	/// </summary>
	protected virtual Task OnTextureLoaded(TileInfo tileInfo, Uri textureUri, CancellationToken ct)
	{
		try
		{
			TileTextureLoaded?.Invoke(this, new TileTextureLoadedEventArgs(tileInfo, textureUri, ct));
		}
		finally
		{
			// LoadTexture takes the slot before this call. Restoring it in finally frees the slot
			// even when a listener throws.
			CurrentLoadingCapacity++;
		}

		return Task.CompletedTask;
	}
}
