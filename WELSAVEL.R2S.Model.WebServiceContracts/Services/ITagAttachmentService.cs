/*
 * Asynchronous contract for files attached to a tag, keyed by raw Guid ids of project and tag; one
 * file is picked by fileName.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagAttachmentService
{
    Task<IList<TagAttachmentDto>> GetAllTagAttachments(Guid projectResourceId, Guid tagResourceId);

    Task DeleteTagAttachment(Guid projectResourceId, Guid tagResourceId, string fileName);

    Task DeleteAllTagAttachments(Guid projectResourceId, Guid tagResourceId);
}
