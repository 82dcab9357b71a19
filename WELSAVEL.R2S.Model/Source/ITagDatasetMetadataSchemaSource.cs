using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// GetTagMetadataSchema covers one dataset. The other two methods take lists of ids, so several
/// datasets or schemas can be fetched in one call. The list-option method returns a concrete List.
/// </summary>
public interface ITagDatasetMetadataSchemaSource
{
    /// <summary>
    /// Get the metadata schema for a given tag dataset
    /// </summary>
    Task<IList<TagDatasetMetadataSchema>> GetTagMetadataSchema(TagDatasetId tagDatasetId);

    /// <summary>
    /// Get the metadata schemas (and their options)
    /// </summary>
    /// <param name="tagDatasetIds">The IDs of the tag datasets</param>
    /// <returns>A list of <see cref="TagDatasetMetadataFilterDetail"/>s</returns>
    Task<IList<TagDatasetMetadataFilterDetail>> GetSchemasForTagDatasetIds(IList<TagDatasetId> tagDatasetIds);

    /// <summary>
    /// Gets a list of the list options for metadata schema
    /// </summary>
    /// <param name="tagDatasetMetadataSchemaId">The schema id for which to get the options for </param>
    Task<List<TagDatasetMetadataSchemaListOption>> GetTagDatasetMetadataSchemaListOptions(IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaId);
}
