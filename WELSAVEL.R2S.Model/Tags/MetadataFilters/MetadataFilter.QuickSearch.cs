using System.Collections;

namespace WELSAVEL.R2S.Model.Tags.MetadataFilters;

public partial class MetadataFilter
{
    /// <summary>
    /// The older name of <see cref="MetadataDetail"/>.
    /// </summary>
    public TagDatasetMetadataFilterDetail? MetadataDefinition => MetadataDetail;

    /// <summary>
    /// Whether the user has given the filter something to filter with.
    /// </summary>
    public bool IsDirty => HasValue(Value) || HasValue(Value2) || DateTimeMetadataFilterProperties?.RelativeDateFilterPeriodId is not null;

    /// <summary>
    /// Whitespace-only text and empty collections count as no value. Any other non-null value
    /// counts, including 0 and false.
    /// </summary>
    private static bool HasValue(object? value) => value switch
    {
        null => false,
        string text => !string.IsNullOrWhiteSpace(text),
        ICollection collection => collection.Count > 0,
        _ => true
    };
}

/// <summary>
/// Joins Name and MetadataType with '|', so a Name of "Height" gives "Height|" followed by the
/// type's name. A null detail gives an empty string.
/// </summary>
public static class TagDatasetMetadataFilterDetailExtensions
{
    /// <summary>
    /// The name the metadata column of the filter is known by: its name and its type.
    /// </summary>
    public static string GetMetadataColumnName(this TagDatasetMetadataFilterDetail? detail) =>
        detail is null ? string.Empty : $"{detail.Name}|{detail.MetadataType}";
}
