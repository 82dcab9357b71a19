/*
 * Builds asset metadata models from DTOs. AssetMetadataTypeMapper picks the subclass from the
 * DTO's value type, the shared fields are copied, and then only the value fields of that subclass
 * are read.
 */
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps an asset's metadata value to the metadata class of its value type.
/// </summary>
public class AssetMetadataMapper
{
    /// <summary>
    /// The type mapper keeps no state between calls, so one instance serves every call.
    /// </summary>
    private readonly AssetMetadataTypeMapper typeMapper = new AssetMetadataTypeMapper();

    public AssetMetadata ToModelItem(AssetMetadataDto dto)
    {
        AssetMetadata item = typeMapper.CreateModelItem(dto.ValueType);
        item.AssetMetadataId = dto.AssetMetadataId;
        item.AssetId = dto.AssetId;
        item.ResourceId = dto.ResourceId;
        item.Name = dto.Name;

        // The DTO's other value fields are ignored; for example, a Boolean type reads only
        // BooleanValue even if StringValue is set.
        switch (item)
        {
            case BooleanAssetMetadata boolean:
                boolean.BoolValue = dto.BooleanValue;
                break;
            case DateTimeAssetMetadata dateTime:
                dateTime.DateTimeValue = dto.DateTimeValue;
                break;
            case DecimalAssetMetadata @decimal:
                @decimal.DecimalValue = dto.DecimalValue;
                break;
            case IntegerAssetMetadata integer:
                integer.IntegerValue = dto.IntegerValue;
                break;
            case UrlAssetMetadata url:
                url.LinkValue = dto.UrlLinkValue;
                url.TitleValue = dto.UrlTitleValue;
                break;
            // Also reached for any value type the type mapper does not list, since it falls back
            // to StringAssetMetadata.
            case StringAssetMetadata text:
                text.StringValue = dto.StringValue;
                text.StringType = dto.StringType;
                break;
        }

        return item;
    }
}
