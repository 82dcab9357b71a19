using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagCacheManager
{
	/// <summary>
	/// Remembers a tag that has been opened, once in a row.
	/// </summary>
	public void AddTag(TagId tagId)
	{
		// Only an immediate repeat is skipped. A, A, B stores A then B, but A, B, A stores all
		// three.
		if (openTags.Count == 0 || openTags.Peek() != tagId)
		{
			openTags.Push(tagId);
		}
	}
}
