/*
 * Tag metadata variant for text values. StringType names the kind of text, and the three flags
 * compare it with fixed type names.
 */
namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class StringTagMetadata : TagMetadata
{
    private static string urlStringType = "Url";
    private static string multiLineStringType = "MultiLine";
    private static string singleLineStringType = "SingleLine";

    public string? StringValue { get; set; }
    public string? StringType { get; set; }
    /// <summary>
    /// The comparison is exact and case-sensitive, so null or any other value makes all three flags
    /// false.
    /// </summary>
    public bool IsUrl { get => StringType == urlStringType; }
    public bool IsMultiLineString { get => StringType == multiLineStringType; }
    public bool IsSingleLineString { get => StringType == singleLineStringType; }
}
