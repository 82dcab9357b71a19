/*
 * Tracks opened tag ids on a last-in, first-out stack.
 */
using System.Collections.Generic;
using Codify.Common.Extensions;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Pages;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagCacheManager
{
	private Stack<TagId> openTags = new();

	/// <summary>
	/// True while at least one id remains stacked.
	/// </summary>
	public bool HasPreviousTag => openTags.Count > 0;
}
