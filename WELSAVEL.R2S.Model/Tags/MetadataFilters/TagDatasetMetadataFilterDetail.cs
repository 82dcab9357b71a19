/*
 * Identifies the metadata field a filter targets by name and value type, and holds a list of
 * schema IDs rather than a single one.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Tags.MetadataFilters;

public class TagDatasetMetadataFilterDetail
{
    public List<TagDatasetMetadataSchemaId>? TagDatasetMetadataSchemaIds { get; set; }
    public string? Name { get; set; }
    public MetadataType MetadataType { get; set; }
}
