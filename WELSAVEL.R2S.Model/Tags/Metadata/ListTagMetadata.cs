/*
 * Tag metadata variant whose value is a list of option IDs, with a separate string used to display
 * those options.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class ListTagMetadata : TagMetadata
{
    public IList<TagDatasetMetadataSchemaListOptionId>? ListValues { get; set; }
    public string? ListDisplayValues { get; set; }
}
