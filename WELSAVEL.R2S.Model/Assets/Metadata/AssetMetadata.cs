/*
 * Metadata entries attached to an asset. The base class holds the entry's id, its owning asset or
 * resource, and its name. Each subclass adds one nullable value of its own kind, except the URL
 * entry, which adds a link and a title. StringAssetMetadata tells its multi-line or single-line
 * kind by comparing StringType with the names of StringMetadataType members.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System.Text.Json.Serialization;

namespace WELSAVEL.R2S.Model.Assets.Metadata;

public class AssetMetadata
{
    private readonly IProjectContext context;

    public AssetMetadataId? AssetMetadataId { get; set; }

    public AssetId? AssetId { get; set; }

    public Guid? ResourceId { get; set; }

    public string Name { get; set; }
}

public class BooleanAssetMetadata : AssetMetadata
{
    public bool? BoolValue { get; set; }
}

public class DateTimeAssetMetadata : AssetMetadata
{
    public DateTime? DateTimeValue { get; set; }
}

public class DecimalAssetMetadata : AssetMetadata
{
    public double? DecimalValue { get; set; }
}

public class IntegerAssetMetadata : AssetMetadata
{
    public int? IntegerValue { get; set; }
}

public class StringAssetMetadata : AssetMetadata
{
    private static string multiLineStringType = nameof(StringMetadataType.MultiLineString);
    private static string singleLineStringType = nameof(StringMetadataType.SingleLineString);

    public string StringValue { get; set; }

    public string StringType { get; set; }

    /// <summary>
    /// The comparison is ordinal and case-sensitive, so a null StringType, or any other text, makes
    /// both flags false.
    /// </summary>
    public bool IsMultiLineString => StringType == multiLineStringType;

    public bool IsSingleLineString => StringType == singleLineStringType;
}

public class UrlAssetMetadata : AssetMetadata
{
    public string LinkValue { get; set; }
    public string TitleValue { get; set; }
}
