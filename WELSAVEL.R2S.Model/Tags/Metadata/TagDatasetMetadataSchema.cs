/*
 * Describes one metadata field defined for a tag dataset within a project: its name, its value
 * type, whether the field is mandatory, and its list options.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Tags.Metadata;

public partial class TagDatasetMetadataSchema
{
    private readonly IProjectContext context;

    public TagDatasetMetadataSchemaId? TagDatasetMetadataSchemaId { get; set; }
    public Guid ResourceId { get; set; }
    public TagDatasetId TagDatasetId { get; set; }
    public ProjectId ProjectId { get; set; }
    public string? Name { get; set; }
    public MetadataType MetadataType { get; set; }
    public bool IsMandatory { get; set; }
    /// <summary>
    /// Options offered for a list field; an entry with no option ID counts as new (IsNew) and is
    /// tracked by NewOptionId instead.
    /// </summary>
    public IList<TagDatasetMetadataSchemaListOption>? ListOptions { get; set; }
}
