using System.Globalization;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagMetadataDisplay
{
    /// <summary>
    /// The options of the list field the metadata belongs to.
    /// </summary>
    private IList<TagDatasetMetadataSchemaListOption> GetListOptions(ListTagMetadata metadata) =>
        Schemas?.FirstOrDefault(s => s.TagDatasetMetadataSchemaId == metadata.TagDatasetMetadataSchemaId)?.ListOptions
        ?? new List<TagDatasetMetadataSchemaListOption>();

    /// <summary>
    /// The names of the options chosen in the list field.
    /// </summary>
    private IEnumerable<string> GetListDisplayNames(ListTagMetadata metadata)
    {
        // The schema's options are needed to turn the chosen option ids into names.
        var options = GetListOptions(metadata);
        // Option names are used only when there are chosen ids and the schema lists options.
        // Otherwise the stored comma-separated display text is used.
        if (metadata.ListValues is { Count: > 0 } && options.Count > 0)
        {
            // Names come in schema option order, not in the order of ListValues. A chosen id
            // missing from the schema is dropped.
            return options.Where(o => o.TagDatasetMetadataSchemaListOptionId is { } id && metadata.ListValues.Contains(id)).Select(o => o.Name ?? string.Empty);
        }

        // For example, "Red, ,Blue " gives "Red" and "Blue": entries are trimmed and blank ones
        // removed.
        return (metadata.ListDisplayValues ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }
}

internal static class TagMetadataExtensions
{
    /// <summary>
    /// The value of the metadata written as text; empty when it is not set.
    /// </summary>
    public static string GetDisplayValue(TagMetadata metadata) => metadata switch
    {
        StringTagMetadata m => m.StringValue ?? string.Empty,
        BooleanTagMetadata m => m.BoolValue?.ToString() ?? string.Empty,
        DateTimeTagMetadata m => m.DateTimeValue?.ToLocalTime().ToString("g", CultureInfo.CurrentCulture) ?? string.Empty,
        DecimalTagMetadata m => m.DecimalValue?.ToString(CultureInfo.CurrentCulture) ?? string.Empty,
        IntegerTagMetadata m => m.IntegerValue?.ToString(CultureInfo.CurrentCulture) ?? string.Empty,
        ListTagMetadata m => m.ListDisplayValues ?? string.Empty,
        _ => string.Empty
    };
}
