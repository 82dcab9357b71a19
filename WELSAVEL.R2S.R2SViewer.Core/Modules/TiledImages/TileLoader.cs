/*
 * Queues tiles of one asset by priority and loads them in batches, building each tile's server URL
 * and handing it to OnTextureLoaded. QueueTiles and UpdateQueuePriority compute priorities from
 * RenderedItemPositions and start DequeueTiles only while PriorityQueueConsumerActive is false, so
 * a running consumer loop is not started a second time. tilesInQueue mirrors the queued positions
 * so repeats are skipped, and lower priority values are dequeued first.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Uri = System.Uri;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public partial class TileLoader
{
	public const int MaxParallelLoadCount = 2;
	private readonly string serverUrl;
	private readonly UpdatablePriorityQueue<TileInfo, int> priorityQueue;

	public event EventHandler<TileTextureLoadedEventArgs>? TileTextureLoaded;

	public event EventHandler<EventArgs>? ViewChanged;

	public HashSet<TilePosition> tilesInQueue { get; }

	public bool PriorityQueueConsumerActive { get; set; }

	public int CurrentLoadingCapacity { get; set; }

	public IView View { get; }
	public Asset Asset { get; }
	public float ImageAspectRatio { get; }
	public HashSet<TilePosition> RenderedItemPositions { get; }
	public int QueueCount => priorityQueue.Count;

	internal List<int> Priorities {
		get {
			List<int> list = new List<int>();
			foreach (var item in priorityQueue.UnorderedItems)
			{
				list.Add(item.Priority);
			}
			return list;
		}
	}

	public ViewMode ActiveViewMode { get; set; }

	public HashSet<TilePosition> RemovedParentPositions { get; }

	public void QueueTiles(IEnumerable<TileInfo> tileInfos, CancellationToken ct)
	{
		foreach (var tileInfo in tileInfos)
		{
			ct.ThrowIfCancellationRequested();

			// Duplicates are detected by position, not by TileInfo instance.
			if (tilesInQueue.Contains(tileInfo.TilePosition))
			{
				Console.WriteLine("Skipping tile - already enqueued: " + tileInfo.TilePosition);
				continue;
			}

			priorityQueue.Enqueue(tileInfo, GetPriority(tileInfo, RenderedItemPositions));
			tilesInQueue.Add(tileInfo.TilePosition);
		}

		if (!PriorityQueueConsumerActive)
		{
			// Not awaited: DequeueTiles sets the active flag before its first await, then
			// continues in the background.
			DequeueTiles(ct);
		}
	}

	public virtual void UpdateQueuePriority(CancellationToken ct, bool triggerDequeue = true)
	{
		if (priorityQueue.Count == 0)
		{
			return;
		}

		ct.ThrowIfCancellationRequested();

		// UnorderedItems returns a copied list, so updating priorities while iterating over it is
		// allowed.
		foreach (var queueItem in priorityQueue.UnorderedItems)
		{
			priorityQueue.UpdatePriority(queueItem.Element, GetPriority(queueItem.Element, RenderedItemPositions));
		}

		ct.ThrowIfCancellationRequested();

		if (triggerDequeue && !PriorityQueueConsumerActive)
		{
			DequeueTiles(ct);
		}
	}

	private async Task DequeueTiles(CancellationToken ct)
	{
		CurrentLoadingCapacity = MaxParallelLoadCount;
		PriorityQueueConsumerActive = true;

		try
		{
		while (priorityQueue.Count > 0 && ActiveViewMode != ViewMode.PointCloud)
		{
			// Stops once the front priority exceeds ten times the level of detail, e.g. LOD 3
			// allows priorities up to 30; the remaining tiles wait for a later update.
			if (!priorityQueue.TryPeek(out TileInfo? _, out var priority) || priority > View.CurrentLevelOfDetail * 10)
			{
				PriorityQueueConsumerActive = false;
				return;
			}

			var loadCount = Math.Min(CurrentLoadingCapacity, priorityQueue.Count);
			// No capacity left: wait 30 ms and check again.
			if (loadCount == 0)
			{
				await Task.Delay(30);
				continue;
			}

			for (var i = 0; i < loadCount; i++)
			{
				var tileInfo = priorityQueue.Dequeue();
				// Frees the position so the same tile can be queued again.
				tilesInQueue.Remove(tileInfo.TilePosition);
				await LoadTexture(tileInfo, ct);
			}

			priorityQueue.TrimExcess();
			ct.ThrowIfCancellationRequested();

			// Broadcast after each batch incase we can render the lower levels.
			ViewChanged?.Invoke(this, EventArgs.Empty);
		}
		}
		finally
		{
			PriorityQueueConsumerActive = false;
		}
	}

	private async Task LoadTexture(TileInfo tileInfo, CancellationToken ct)
	{
		var (subAssetIndex, level, faceNumber, xIndex, yIndex) = tileInfo.TilePosition;

		try
		{
			var relativeFilePath = $"api/model/projects/{Asset.ProjectResourceId}/" +
			                       $"asset-file/{Asset.ResourceId}/tile/{subAssetIndex}_{level}_{faceNumber}_{xIndex}_{yIndex}";
			// serverUrl is prefixed as is, so it needs a trailing slash; e.g. position (0,2,1,3,4)
			// gives a path ending in tile/0_2_1_3_4.
			var textureUri = new Uri(serverUrl + relativeFilePath);

			CurrentLoadingCapacity--;
			await OnTextureLoaded(tileInfo, textureUri, ct);
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			// Failures other than cancellation are logged and swallowed so the batch continues;
			// cancellation still propagates.
			Console.WriteLine($"Failed to load tile: {tileInfo.TilePosition}\n\n{ex}");
		}
	}
}
