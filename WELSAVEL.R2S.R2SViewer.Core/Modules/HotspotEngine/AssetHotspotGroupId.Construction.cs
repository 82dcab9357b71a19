/*
 * Wraps an int as an asset hotspot group id; conversion from an int must be explicit.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public readonly partial record struct AssetHotspotGroupId
{
	public AssetHotspotGroupId(int value)
	{
		Value = value;
	}

	public static explicit operator AssetHotspotGroupId(int value) => new(value);
}
