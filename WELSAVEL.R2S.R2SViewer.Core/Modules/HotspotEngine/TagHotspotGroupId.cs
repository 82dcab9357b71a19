/*
 * Wraps an integer Value as a distinct identifier type implementing IId.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;

public readonly partial record struct TagHotspotGroupId : IId
{
	public int Value { get; }
}
