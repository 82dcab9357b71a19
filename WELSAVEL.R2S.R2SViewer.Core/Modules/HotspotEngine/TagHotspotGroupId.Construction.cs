/*
 * Wraps an int as a tag hotspot group id; conversion from an int must be explicit.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public readonly partial record struct TagHotspotGroupId
{
	public TagHotspotGroupId(int value)
	{
		Value = value;
	}

	public static explicit operator TagHotspotGroupId(int value) => new(value);
}
