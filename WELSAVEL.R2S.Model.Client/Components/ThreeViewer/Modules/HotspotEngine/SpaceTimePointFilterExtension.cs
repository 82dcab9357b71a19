/*
 * Filters a lazy sequence of space-time points against a target date in one of three modes.
 * Non-composite keeps points dated on or before the target. Composite with zero volume keeps every
 * point. Otherwise it yields the dated points, then groups them into cubic grid cells and yields
 * each cell's earliest-dated points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine {
	public static class SpaceTimePointFilterExtension {
		public static IEnumerable<ISpaceTimePoint> FilterForDate(this IEnumerable<ISpaceTimePoint> spaceTimePoints, DateTime targetDateTime, bool composite, float volumeSize = 0) {
			if (!composite) {
				foreach (var spaceTimePoint in spaceTimePoints.Where(spaceTimePoint => spaceTimePoint.DateTime <= targetDateTime)) {
					yield return spaceTimePoint;
				}
				yield break;
			}
			// This mode returns every point, including those dated after the target.
			if (volumeSize == 0) {
				foreach (var spaceTimePoint in spaceTimePoints) {
					yield return spaceTimePoint;
				}
				yield break;
			}
			// For example, volumeSize 0.5 gives an inverse of 2, so position (1.2, 0.9, -0.3)
			// scales to (2.4, 1.8, -0.6) and rounds to cell (2, 2, -1).
			var inverseVolumeSize = 1 / volumeSize;
			foreach (var spaceTimePoint in spaceTimePoints.Where(
						 filterSpaceTimePoint => filterSpaceTimePoint.DateTime <= targetDateTime)) {
				yield return spaceTimePoint;
			}
			// The source is enumerated a second time here. Points with no position share one NaN
			// key, because ValueTuple equality treats NaN as equal to NaN.
			var spaceTimePointsPositionGrouping = spaceTimePoints.Where(
				currentSpaceTimePoint => currentSpaceTimePoint.DateTime <= targetDateTime)
			   .ToLookup(
					spaceTimePoint => spaceTimePoint.Position is { } position
						? (Math.Round(position.X * inverseVolumeSize), Math.Round(position.Y * inverseVolumeSize), Math.Round(position.Z * inverseVolumeSize))
						: (double.NaN, double.NaN, double.NaN));
			foreach (var spaceTimePointPositionGroup in spaceTimePointsPositionGrouping) {
				DateTime? lastDate = null;
				// Sorted by date, so the first point sets the earliest date. Ties with that date
				// are also yielded, and the first later date ends the cell.
				foreach (var spaceTimePoint in spaceTimePointPositionGroup.OrderBy(spaceTimePoint => spaceTimePoint.DateTime)) {
					if (!lastDate.HasValue) {
						lastDate = spaceTimePoint.DateTime;
						yield return spaceTimePoint;
						continue;
					}
					if (lastDate.Value.Equals(spaceTimePoint.DateTime)) {
						yield return spaceTimePoint;
						continue;
					}
					break;
				}
			}
		}
	}
}
