/*
 * Copies a tag attachment's file name, size in bytes and UTC creation date from its DTO onto an
 * existing attachment.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Mapping;

public class TagAttachmentMapper
{
    public void CopyToModelItem(TagAttachmentDto dto, TagAttachment attachment)
    {
        attachment.FileName = dto.FileName;
        attachment.SizeInBytes = dto.SizeInBytes;
        attachment.CreatedDateUtc = dto.CreatedDateUtc;
    }
}
