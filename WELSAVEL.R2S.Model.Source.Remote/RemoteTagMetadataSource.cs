/*
 * Reads a tag's metadata from a remote service and maps each returned DTO into a model object tied
 * to the current project. GetAvailableMetadataAsync returns an empty list when there is no tag or
 * no tag id, and otherwise delegates to GetTagMetadata, which makes the service call and maps the
 * results with both mappers.
 */
#region Using

using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

using Codify.Common.WebServices;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

#endregion

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteTagMetadataSource : ITagMetadataSource
    {
        private readonly IProjectContext context;

        private readonly IServiceCaller<ITagMetadataService> tagMetadataService;

        private readonly TagMetadataMapper mapper;

        private readonly TagMetadataTypeMapper metadataTypeMapper;

        public async Task<IList<TagMetadata>> GetAvailableMetadataAsync(Tag tag)
        {
           
            IList<TagMetadata> metadataInstances;
            // A null tag or a tag without an id gives an empty list instead of a service call, so
            // callers get a list to enumerate in either case.
            if (tag == null || tag.TagId == null)
            {
                metadataInstances = new List<TagMetadata>();
            }
            else
            {
                // TagId is nullable here, and the check above makes Value safe to read.
                metadataInstances = await this.GetTagMetadata(tag.TagId.Value);
            }


            return metadataInstances;
        }

        public async Task<IList<TagMetadata>> GetTagMetadata(TagId tagId)
        {

            var result = await tagMetadataService.CallAsync(service => service.GetTagMetadata(tagId));
            // The project id comes from the shared context at mapping time, not from the tag, and
            // ToList turns the deferred Select into a concrete list.
            return result.Select(tagMetadataDto => this.mapper.ToModel(tagMetadataDto,this.context.ProjectId, this.metadataTypeMapper)).ToList();
        }
    }
}
