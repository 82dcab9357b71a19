/*
 * Declares asynchronous lookups of a tag's metadata list, addressed either by the tag's id or by
 * the tag itself.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

public interface ITagMetadataSource
{
    Task<IList<TagMetadata>> GetTagMetadata(TagId tagId);
    Task<IList<TagMetadata>> GetTagMetadata(Tag tag);
}
