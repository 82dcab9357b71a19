/*
 * Tag metadata variant that adds a nullable true/false value to the shared TagMetadata fields.
 */
namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class BooleanTagMetadata : TagMetadata
{
    public bool? BoolValue { get; set; }
}
