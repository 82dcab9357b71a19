using WELSAVEL.R2S.Core.DataTransfer;
using System;
using System.Collections.Generic;
using System.Threading;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public partial class HotspotGroupingEngine
{
	protected HotspotGroupingEngine()
	{
		NormalisedAssetWidth = 2 * Math.PI; // The circumference of a cylinder with a radius of 1
		comparer = new MergeGroupsSortComparer(ColumnCount, RowCount);
	}

	/// <summary>
	/// Updates the grid for a zoom level and a viewer height (and the asset's aspect ratio).
	/// </summary>
	/// <returns>
	/// Whether the hotspots must be grouped again: the grid was cleared or set for the first time,
	/// or its cells grew (zooming out can join hotspots). Smaller cells only need a regroup when there are groups to split.
	/// </returns>
	protected bool TrySetGridScale(bool hasGroups, double? zoom, double? viewerHeight, double? aspectRatio)
	{
		if (aspectRatio.HasValue)
		{
			AspectRatio = aspectRatio.Value;
		}

		// The aspect ratio is stored before this check, so a change of aspect ratio alone is kept
		// but never asks for a regroup. Two nulls count as equal.
		if (this.zoom == zoom && this.viewerHeight == viewerHeight)
		{
			return false;
		}

		// The old scale tells whether the cells grew or shrank.
		var previousGridScale = GridScale;
		this.zoom = zoom;
		this.viewerHeight = viewerHeight;
		// For example, zoom 2 with a viewer twice the relative height gives a scale of 4.
		GridScale = zoom.HasValue && viewerHeight.HasValue
			? zoom.Value * viewerHeight.Value / RelativeViewerHeight
			: null;

		// Going to or from no scale swaps to or from the unscaled grid, so it always regroups.
		if (!previousGridScale.HasValue || !GridScale.HasValue)
		{
			return true;
		}

		// A larger scale means smaller cells, which can only split groups; with no groups there is
		// nothing to split.
		return hasGroups || GridScale.Value < previousGridScale.Value;
	}

	/// <summary>
	/// Gets the grid cell holding a pan and tilt. The cells shrink as the grid scale grows.
	/// </summary>
	protected GridCell GetIndexOfContainingCell(double? xOrPan, double? yOrTilt)
	{
		// Without a scale the grid is unscaled.
		var scale = GridScale ?? 1;
		// Floor, not a cast: with scale 1 and column width 1, pan -0.2 lands in column -1 rather
		// than 0. A missing pan counts as 0.
		var column = (int)Math.Floor((xOrPan ?? 0) * scale / ColumnWidth);
		// Shifted by half the asset height so tilts centred on zero start at row 0.
		var row = (int)Math.Floor(((yOrTilt ?? 0) + NormalisedAssetHeight / 2) * scale / RowHeight);
		return new GridCell(column, row);
	}

	/// <summary>
	/// Two groups merge when their centroids are no further apart than the mergeable distance.
	/// </summary>
	protected virtual bool AreMergable(HotspotGroup group, HotspotGroup neighbor)
	{
		// Math.Abs makes a negative mergeable distance act as its size. Position throws for an
		// empty group, so absorbed groups must not be compared.
		return Vector3D.Distance(group.Position, neighbor.Position) <= Math.Abs(MergeableDistance);
	}

	private bool TryMergeGroups(ReadOnlySpan<GridCell> keys, IDictionary<GridCell, HotspotGroup> groups, CancellationToken ct)
	{
		var anyMerged = false;
		foreach (var key in keys)
		{
			ct.ThrowIfCancellationRequested();
			// |= rather than ||, so every key is still tried after a merge; cancellation is
			// checked once per key.
			anyMerged |= TryMergeAdjacentGroups(groups, key, ct);
		}

		return anyMerged;
	}

	/// <summary>
	/// Orders groups from the centre of the grid outwards, so that central groups absorb their neighbours first.
	/// </summary>
	private partial class MergeGroupsSortComparer
	{
		public int Compare(KeyValuePair<GridCell, HotspotGroup> x, KeyValuePair<GridCell, HotspotGroup> y)
		{
			// Squared distance stays in integers and orders like true distance: cell (3,4) from a
			// centre at (0,0) gives 25.
			var result = DistanceToCentre(x.Key).CompareTo(DistanceToCentre(y.Key));
			if (result != 0)
			{
				return result;
			}

			// Row then column break ties, so cells at equal distance always sort the same way.
			result = x.Key.Y.CompareTo(y.Key.Y);
			return result != 0 ? result : x.Key.X.CompareTo(y.Key.X);
		}

		public int Compare(object? x, object? y)
		{
			// Unboxing null or another type throws, so only cell and group pairs may be compared.
			return Compare((KeyValuePair<GridCell, HotspotGroup>)x!, (KeyValuePair<GridCell, HotspotGroup>)y!);
		}

		private int DistanceToCentre(GridCell cell)
		{
			var dx = cell.X - centerColumn;
			var dy = cell.Y - centerRow;
			return dx * dx + dy * dy;
		}
	}

	public readonly partial record struct GridCell
	{
		/// <summary>
		/// Gets the cell moved by a number of columns and rows.
		/// </summary>
		public GridCell Transform(int columns, int rows) => new(X + columns, Y + rows);

		/// <summary>
		/// Gets the row-major index of the cell in a grid of the given size.
		/// </summary>
		public int ToIndex(int columnCount, int rowCount) => Y * columnCount + X;
	}
}
