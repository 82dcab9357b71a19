/*
 * Tag metadata variant for decimal values; the value is stored as a nullable binary Double rather
 * than System.Decimal.
 */
namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class DecimalTagMetadata : TagMetadata
{
    public Double? DecimalValue { get; set; }
}
