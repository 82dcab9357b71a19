/*
 * Holds the display values of one tag row in the search grid as get-only properties, fixed once
 * the object exists, next to the tag itself, a dataset lookup keyed by nullable id, a URL slug and
 * the unit used for position text.
 */
using System.Collections.Generic;
using Codify.Common.Extensions;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagRowViewModel
{
	private readonly Tag item;
	private readonly IDictionary<TagDatasetId?, LookupDto<TagDatasetId>> tagDatasetLookup;
	private readonly UrlSlug urlSlug;
	private readonly DisplayMeasurementUnit positionUnits;

	/// <summary>
	/// Filtering on this column is tied to the tag's Name member, not to DisplayName.
	/// </summary>
	[DataFilterMember(nameof(Tag.Name))]
	public string DisplayName { get; }

	public string Url { get; }

	public string EditUrl { get; }

	public TagDatasetId TagDatasetId { get; }

	[DataFilterMember("CustomFilter_Tag_TagDataset")]
	public string Dataset { get; }

	public string Description { get; }

	public int? BadgeColour { get; }

	public string BadgeText { get; }

	public bool IsActive { get; }

	public string Position { get; }
}
