/*
 * Lists and deletes a tag's attachments through an ITagAttachmentService caller, with a
 * TagAttachmentMapper built at construction. Each member takes the Tag itself and forwards to an
 * async helper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagAttachmentSource
{
    public RemoteTagAttachmentSource(IProjectContext context, IServiceCaller<ITagAttachmentService> tagAttachmentService)
    {
        this.context = context;
        this.tagAttachmentService = tagAttachmentService;
        mapper = new TagAttachmentMapper();
    }

    public Task<IList<TagAttachment>> FindAll(Tag tag) => GetAllAttachmentsForTagAsync(tag);

    public Task DeleteTagAttachment(Tag tag, TagAttachment tagAttachment) => DeleteAttachmentAsync(tag, tagAttachment);

    /// <summary>
    /// Removes all of the tag's attachments in one call, whereas DeleteTagAttachment removes a
    /// single attachment.
    /// </summary>
    public Task DeleteAllTagAttachments(Tag tag) => DeleteAllAttachmentsAsync(tag);
}
