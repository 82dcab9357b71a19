/*
 * Keeps two mirror dictionaries between short metadata type keys such as "SingleLine" and longer
 * labels such as "Single Line Text", eight pairs each, and exposes the short keys as the supported
 * types.
 */
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client;

public static class TagDatasetMetadataTypeHelper
{
    private const string SingleLineString = "Single Line Text";
    private const string MultiLineString = "Multi Line Text";
    private const string URL = "URL";
    private const string Integer = "Integer";
    private const string Decimal = "Decimal";
    private const string DateTime = "Date/Time";
    private const string Boolean = "Boolean (True/False)";
    private const string List = "List";

    /// <summary>
    /// Each pair here must also appear reversed in rawNameToDisplayName; adding a type to only one
    /// map makes it convert in one direction only.
    /// </summary>
    private static Dictionary<string, string> displayNameToRawName = new()
    {
        { "MultiLine", MultiLineString },
        { "SingleLine", SingleLineString },
        { "Link", URL },
        { "Integer", Integer },
        { "Decimal", Decimal },
        { "DateTime", DateTime },
        { "Boolean", Boolean },
        { "List", List },
    };

    private static Dictionary<string, string> rawNameToDisplayName = new()
    {
        { MultiLineString, "MultiLine" },
        { SingleLineString, "SingleLine" },
        { URL, "Link" },
        { Integer, "Integer" },
        { Decimal, "Decimal" },
        { DateTime, "DateTime" },
        { Boolean, "Boolean" },
        { List, "List" },
    };

    /// <summary>
    /// Yields the short keys, such as "MultiLine", not the long labels.
    /// </summary>
    public static IEnumerable<string> SupportedMetataTypes => displayNameToRawName.Keys;
}
