/*
 * Holds a list of hotspots with absorbed and excluded flags, and computes their centre at the
 * group's draw distance.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public partial class HotspotGroup
{
	public bool IsAbsorbed { get; private set; }
	public bool IsExcluded { get; }
	private double DrawDistance { get; set; }

	public IList<IHotspot> Hotspots { get; }
	public int Count => Hotspots.Count;

	/// <summary>
	/// Averages pan and tilt over all hotspots, e.g. pans 10 and 30 give 20; the third component is
	/// always DrawDistance.
	/// </summary>
	private Vector3D GetCentroidOfHotspots()
	{
		// Guards the division by Count below.
		if (Count == 0)
		{
			throw new InvalidOperationException("HotspotGroup contains no hotspots.");
		}

		var panSum = 0.0;
		var tiltSum = 0.0;
		foreach (var hotspot in Hotspots)
		{
			panSum += hotspot.XOrPan.Value;
			tiltSum += hotspot.YOrTilt.Value;
		}

		return new Vector3D(panSum / Count, tiltSum / Count, DrawDistance);
	}
}
