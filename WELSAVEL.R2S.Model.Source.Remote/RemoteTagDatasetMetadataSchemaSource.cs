/*
 * Fetches tag dataset metadata schemas, their list options and metadata filter details from the
 * remote schema service through a service caller, then turns each returned item into a model
 * object. Schema and list option models are created with the shared project context before the
 * mapper fills them. Filter details instead start from a filter mapping made by the metadata
 * filter mapper, which is reached through the main mapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote
{
	public partial class RemoteTagDatasetMetadataSchemaSource : ITagDatasetMetadataSchemaSource
	{
		private readonly IProjectContext context;
		private readonly Codify.Common.WebServices.IServiceCaller<ITagDatasetMetadataSchemaService> tagDatasetMetadataSchemaService;
		private readonly TagDatasetMetadataSchemaMapper mapper;

		public async Task<IList<TagDatasetMetadataSchema>> GetTagDatasetMetadataSchemas(TagDatasetId tagDatasetId)
		{
			var tagDatasetMetadataSchemaResult = await tagDatasetMetadataSchemaService.CallAsync(service => service.GetTagDatasetMetadataSchemas(tagDatasetId));

			// The mapper call returns a schema model here, so the projection yields one model for
			// each returned item, in service order.
			return tagDatasetMetadataSchemaResult.Select(t => mapper.CopyToModelItem(new TagDatasetMetadataSchema(context), t)).ToList();
		}

		public async Task<List<TagDatasetMetadataSchemaListOption>> GetTagDatasetMetadataSchemaListOptions(IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaId)
		{
			var tagDatasetMetadataSchemaResult = await tagDatasetMetadataSchemaService.CallAsync(service => service.GetTagDatasetMetadataSchemaListOptions(tagDatasetMetadataSchemaId));

			return tagDatasetMetadataSchemaResult.Select(o => mapper.CopyToModelItem(new TagDatasetMetadataSchemaListOption(context), o)).ToList();
		}

		public async Task<IList<TagDatasetMetadataFilterDetail>> GetMetadataFilterDetailsAsync(IList<TagDatasetId> tagDatasetIds)
		{
			var tagDatasetMetadataFilters = await tagDatasetMetadataSchemaService.CallAsync(service => service.GetSchemasForTagDatasetIds(tagDatasetIds));
			// The Cast throws InvalidCastException if any mapped filter is not a
			// TagDatasetMetadataFilterDetail, and the final ToList runs that cast before the
			// method returns.
			return tagDatasetMetadataFilters
				.Select(filter => mapper.CopyToModelItem(mapper.Mappers.MetadataFilterMapper.CreateFilterMappingForMetadataFilterView(), filter))
				.ToList()
				.Cast<TagDatasetMetadataFilterDetail>()
				.ToList();
		}
	}
}
