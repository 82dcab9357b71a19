/*
 * Asynchronous lookup of a tag's metadata entries by TagId alone.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagMetadataService
{
    Task<IList<TagMetadataDto>> GetTagMetadata(TagId tagId);
}
