using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Codify.Common.Extensions;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public partial class HotspotGroupingEngine
{
	protected const double NormalisedAssetHeight = 2; // The default height of a cylinder with a radius of 1
	private const int MaxMergeIterationCount = 2;
	protected const int MaxUngroupedHotspotCount = 2; // When not merging, values < are considered groups (and the GroupMarker not error). Values >= 3 are displayed as grouped hotspots and values <= 2 will fall in to the opened tag flyout.
	private const int RelativeViewerHeight = 960; // Corresponds to viewer 2 scene height - the viewers smallest height at the time of authoring
	private const int DefaultColumnCount = 25;
	private const int DefaultRowCount = 25;

	protected double NormalisedAssetWidth { get; }
	protected virtual double DrawDistance { get; }
	public int ColumnCount { get; protected set; } = DefaultColumnCount;
	public int RowCount { get; protected set; } = DefaultRowCount;
	protected double AspectRatio { get; set; } = 3.5 / 2.0;
	/// <summary>
	/// With the default 25 columns, each column is a twenty-fifth of the asset width. RowHeight is
	/// 2 / 25 = 0.08.
	/// </summary>
	protected double ColumnWidth => NormalisedAssetWidth / ColumnCount;
	protected double RowHeight => NormalisedAssetHeight / RowCount;

	private MergeGroupsSortComparer comparer;

	/// <summary>
	/// Set to <c>null</c> when <see cref="zoom"/> or <see cref="viewerHeight"/> is changed
	/// so that it is recalculated on next use. This is crucial to make <see cref="GridScale"/> thread-safe.
	/// </summary>
	/// <remarks>
	/// For visual purposes, it should the same on all viewers regardless of screen resolution.
	/// </remarks>
	protected double? GridScale { get; private set; }

	private double? viewerHeight;
	private double? zoom;
	/// <summary>
	/// For example, a draw distance of 500 gives 5.
	/// </summary>
	private double MergeableDistance => DrawDistance * 0.01;

	/// <summary>
	/// Puts each hotspot in the group of the grid cell that contains it, creating one group per
	/// occupied cell. Empty input gives an empty dictionary.
	/// </summary>
	public IDictionary<GridCell, HotspotGroup> GroupHotspots(IEnumerable<IHotspot> hotspots, CancellationToken ct)
	{
		var groups = new Dictionary<GridCell, HotspotGroup>();

		foreach (var hotspot in hotspots)
		{
			// Cancellation is checked once per hotspot, after its cell is found.
			var cellIndex = GetIndexOfContainingCell(hotspot.XOrPan, hotspot.YOrTilt);
			ct.ThrowIfCancellationRequested();
			if (!groups.TryGetValue(cellIndex, out var group))
			{
				group = new HotspotGroup(DrawDistance, false);
				groups.Add(cellIndex, group);
			}

			group.Add(hotspot);
		}

		return groups;
	}

	/// <summary>
	/// Runs at most MaxMergeIterationCount passes and stops early once a pass merges nothing. Each
	/// pass visits the cells in the comparer's order.
	/// </summary>
	public void MergeGroups(IDictionary<GridCell, HotspotGroup> groups, CancellationToken ct)
	{
		var anyMerged = true;
		for (var i = 0; i < MaxMergeIterationCount; i++)
		{
			if (!anyMerged)
			{
				break;
			}

			// Rented arrays can be longer than requested, so only the first groups.Count entries
			// are filled, sorted and read.
			var array = ArrayPool<KeyValuePair<GridCell, HotspotGroup>>.Shared.Rent(groups.Count);
			var keysArray = ArrayPool<GridCell>.Shared.Rent(groups.Count);
			try
			{
				var elementCount = 0;
				foreach (var pair in groups)
				{
					array[elementCount++] = pair;
				}

				Array.Sort(array, 0, groups.Count, comparer);

				for (var j = 0; j < groups.Count; j++)
				{
					keysArray[j] = array[j].Key;
				}

				// Keys are copied out first, so merging does not iterate the dictionary it reads
				// from.
				var keys = new ReadOnlySpan<GridCell>(keysArray, 0, groups.Count);
				anyMerged = TryMergeGroups(keys, groups, ct);
			}
			finally
			{
				ArrayPool<KeyValuePair<GridCell, HotspotGroup>>.Shared.Return(array);
				ArrayPool<GridCell>.Shared.Return(keysArray);
			}
		}
	}

	/// <summary>
	/// Absorbs mergeable groups from the eight surrounding cells into this one. Absorbed or
	/// excluded groups neither absorb nor get absorbed. Returns true if anything was absorbed.
	/// </summary>
	private bool TryMergeAdjacentGroups(IDictionary<GridCell, HotspotGroup> groups, GridCell currentCellTuple, CancellationToken ct)
	{
		var currentGroup = groups[currentCellTuple];
		if (currentGroup.IsAbsorbed)
		{
			return false;
		}

		if (currentGroup.IsExcluded)
		{
			return false;
		}

		bool anyMerged = false;
		// Only the first 8 entries are used, whatever length the pool returns.
		var neighbors = ArrayPool<GridCell>.Shared.Rent(8);
		try
		{
			neighbors[0] = currentCellTuple.Transform(1, 0);
			neighbors[1] = currentCellTuple.Transform(-1, 0);
			neighbors[2] = currentCellTuple.Transform(0, 1);
			neighbors[3] = currentCellTuple.Transform(0, -1);
			neighbors[4] = currentCellTuple.Transform(1, 1);
			neighbors[5] = currentCellTuple.Transform(1, -1);
			neighbors[6] = currentCellTuple.Transform(-1, 1);
			neighbors[7] = currentCellTuple.Transform(-1, -1);

			for (var i = 0; i < 8; i++)
			{
				var nCell = neighbors[i];
				if (groups.TryGetValue(nCell, out var neighbor)
				    && !neighbor.IsAbsorbed
				    && !neighbor.IsExcluded
				    && AreMergable(currentGroup, neighbor))
				{
					anyMerged = true;
					currentGroup.Absorb(neighbor);
					// Cancellation is checked only after a merge.
					ct.ThrowIfCancellationRequested();
				}
			}
		}
		finally
		{
			ArrayPool<GridCell>.Shared.Return(neighbors);
		}

		return anyMerged;
	}

	private partial class MergeGroupsSortComparer(int columnCount, int rowCount) : IComparer<KeyValuePair<GridCell, HotspotGroup>>, System.Collections.IComparer
	{
		/// <summary>
		/// Rounds up, so 25 columns give centre column 13.
		/// </summary>
		private readonly int centerColumn = (int)Math.Ceiling(columnCount / 2.0);
		private readonly int centerRow = (int)Math.Ceiling(rowCount / 2.0);

		public int ColumnCount { get; } = columnCount;
		public int RowCount { get; } = rowCount;
	}

	public readonly partial record struct GridCell(int X, int Y)
	{
		public readonly int X = X;
		public readonly int Y = Y;
	}
}
