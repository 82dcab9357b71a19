using System.Linq.Expressions;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Model.Source.Remote;

/// <summary>
/// Provides access to tag attachment data from a remote service.
/// </summary>
public partial class RemoteTagAttachmentSource : ITagAttachmentSource
{
	private readonly IProjectContext context;
	private readonly IServiceCaller<ITagAttachmentService> tagAttachmentService;
	private readonly TagAttachmentMapper mapper;

	/// <summary>
	/// Asynchronously retrieves all tag attachments for the specified tag from the tag attachment service.
	/// </summary>
	/// <param name="tag">The tag for which to retrieve attachments.</param>
	/// <returns>A task that represents the asynchronous operation. The task result contains a list of tag attachments.</returns>
	public async Task<IList<TagAttachment>> GetAllAttachmentsForTagAsync(Tag tag)
	{
		// The call is scoped by context.ResourceId, not ProjectId. The `!` only silences the
		// compiler, so a tag without a ResourceId still fails when the lambda runs.
		var results = await tagAttachmentService.CallAsync(service => service.GetAllTagAttachments(context.ResourceId, tag.ResourceId!.Value));

		var items = new List<TagAttachment>();
		foreach (var item in results)
		{
			// Each attachment is built with the context before the mapper copies the DTO fields
			// onto it.
			var tagAttachment = new TagAttachment(context);
			mapper.CopyToModelItem(item, tagAttachment);
			items.Add(tagAttachment);
		}

		return items;
	}


	/// <summary>
	///  Deletes a tag attachment from the remote tag attachment service.
	/// </summary>
	/// <param name="tag">The tag object. </param>
	/// <param name="tagAttachment">The tag attachment to be deleted.</param>
	/// <returns>Task</returns>
	public async Task DeleteAttachmentAsync(Tag tag, TagAttachment tagAttachment)
	{
		// The service receives only the attachment's FileName to pick which attachment of the tag
		// to remove.
		await tagAttachmentService.CallAsync(service => service.DeleteTagAttachment(context.ResourceId, tag.ResourceId!.Value, tagAttachment.FileName));
	}


	/// <summary>
	///  Deletes all attachments of a tag from the remote tag attachment service.
	/// </summary>
	/// <param name="tag">The tag object.</param>
	/// <returns>Task</returns>
	public async Task DeleteAllAttachmentsAsync(Tag tag)
	{
		// This removes every attachment of the tag in one call. The tag's ResourceId must be set.
		await tagAttachmentService.CallAsync(service => service.DeleteAllTagAttachments(context.ResourceId, tag.ResourceId!.Value));
	}
}
