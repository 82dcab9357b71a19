using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using System.Collections.Generic;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public partial class HotspotGroup
{
	/// <summary>
	/// The draw distance becomes the Z of Position.
	/// </summary>
	public HotspotGroup(double drawDistance, bool isExcluded)
	{
		DrawDistance = drawDistance;
		IsExcluded = isExcluded;
		Hotspots = new List<IHotspot>();
	}

	/// <summary>
	/// The centroid of the pans and tilts of the hotspots, at the draw distance.
	/// </summary>
	public Vector3D Position => GetCentroidOfHotspots();

	/// <summary>
	/// Duplicates are not checked; the same hotspot can be added twice.
	/// </summary>
	public void Add(IHotspot hotspot)
	{
		Hotspots.Add(hotspot);
	}

	/// <summary>
	/// Moves the hotspots of another group into this one and marks the other group as absorbed.
	/// </summary>
	public void Absorb(HotspotGroup? other)
	{
		// Absorbing itself would change the list being enumerated and then clear it.
		if (other is null || ReferenceEquals(other, this))
		{
			return;
		}

		foreach (var hotspot in other.Hotspots)
		{
			Hotspots.Add(hotspot);
		}

		// Emptied after copying, so each hotspot belongs to only one group; Position then throws
		// on the absorbed group.
		other.Hotspots.Clear();
		other.IsAbsorbed = true;
	}
}
