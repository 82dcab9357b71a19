/*
 * Tag metadata variant that adds a nullable date-and-time value to the shared TagMetadata fields.
 */
namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class DateTimeTagMetadata : TagMetadata
{
    public DateTime? DateTimeValue { get; set; }
}
