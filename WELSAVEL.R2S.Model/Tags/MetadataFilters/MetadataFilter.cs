/*
 * One filter condition on tag metadata: an operator applied to the described metadata field, with
 * up to two untyped operand values and optional date settings.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Model.Tags.MetadataFilters;

public partial class MetadataFilter
{
    public DataFilterOperator Operator { get; set; }
    public TagDatasetMetadataFilterDetail? MetadataDetail { get; set; }
    public object? Value { get; set; }
    public object? Value2 { get; set; }

    public DateTimeMetadataFilterProperties? DateTimeMetadataFilterProperties { get; set; }
}
