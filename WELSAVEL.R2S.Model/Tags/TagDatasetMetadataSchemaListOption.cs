using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.ComponentModel.DataAnnotations;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagDatasetMetadataSchemaListOption
{
    /// <summary>
    /// Validation rejects a blank or whitespace-only name and one over 50 characters.
    /// </summary>
    [CannotBeEmptyOrWhiteSpace]
    [StringLength(50)]
    public string? Name { get; set; }
    public TagDatasetMetadataSchemaListOptionId? TagDatasetMetadataSchemaListOptionId { get; set; }
    public bool? IsInUse { get; set; }

    /// <summary>
    /// An option counts as new exactly until it is given an id.
    /// </summary>
    public bool IsNew => TagDatasetMetadataSchemaListOptionId is null;

    // Used for 'renaming' client-side created options where we don't yet have an ID
    // but we need to keep track of the record so we know it is a new record.
    public int NewOptionId { get; set; }
}
