/*
 * Tag metadata variant that adds a nullable 32-bit integer value to the shared TagMetadata fields.
 */
namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class IntegerTagMetadata : TagMetadata
{
    public int? IntegerValue { get; set; }
}
