// Stand-in for the R2S backend: the files attached to a datatag (uploaded over plain HTTP, see ModelFiles).
using R2S.Server.Store;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagAttachmentService(ModelStore store) : ITagAttachmentService
{
    public Task<IList<TagAttachmentDto>> GetAllTagAttachments(Guid projectResourceId, Guid tagResourceId)
    {
        lock (store)
        {
            TagRecord tag = GetTag(projectResourceId, tagResourceId);
            IList<TagAttachmentDto> attachments = store.TagAttachments
                .Where(attachment => attachment.TagId == tag.TagId)
                .OrderBy(attachment => attachment.FileName, StringComparer.OrdinalIgnoreCase)
                .Select(attachment => new TagAttachmentDto
                {
                    FileName = attachment.FileName,
                    SizeInBytes = attachment.Data.LongLength,
                    CreatedDateUtc = attachment.CreatedUtc,
                })
                .ToList();
            return Task.FromResult(attachments);
        }
    }

    public Task DeleteTagAttachment(Guid projectResourceId, Guid tagResourceId, string fileName)
    {
        lock (store)
        {
            TagRecord tag = GetTag(projectResourceId, tagResourceId);
            TagAttachmentRecord attachment = store.TagAttachments.SingleOrDefault(a => a.TagId == tag.TagId && string.Equals(a.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                ?? ModelStore.NotFound<TagAttachmentRecord>("attachment");
            store.TagAttachments.Remove(attachment);
            tag.Tag.HasAttachment = store.TagAttachments.Any(a => a.TagId == tag.TagId);
        }
        return Task.CompletedTask;
    }

    public Task DeleteAllTagAttachments(Guid projectResourceId, Guid tagResourceId)
    {
        lock (store)
        {
            TagRecord tag = GetTag(projectResourceId, tagResourceId);
            store.TagAttachments.RemoveAll(attachment => attachment.TagId == tag.TagId);
            tag.Tag.HasAttachment = false;
        }
        return Task.CompletedTask;
    }

    private TagRecord GetTag(Guid projectResourceId, Guid tagResourceId)
    {
        ProjectRecord project = store.GetProject(projectResourceId);
        return store.Tags.SingleOrDefault(tag => tag.Tag.ResourceId == tagResourceId && tag.ProjectId == project.ProjectId)
            ?? ModelStore.NotFound<TagRecord>("tag");
    }
}
