/*
 * Builds the metadata model for one tag value in two steps: the type mapper creates the subclass
 * for the DTO's value type, then the common fields are set and a type switch copies only the value
 * fields that subclass holds.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags.Metadata;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps a tag's metadata value to the metadata class of its value type.
/// </summary>
public class TagMetadataMapper
{
    public TagMetadata ToModel(TagMetadataDto dto, ProjectId projectId, TagMetadataTypeMapper typeMapper)
    {
        TagMetadata item = typeMapper.CreateModelItem(dto.ValueType);
        item.TagMetadataId = dto.TagMetadataId;
        item.TagId = dto.TagId;
        item.TagDatasetMetadataSchemaId = dto.TagDatasetMetadataSchemaId;
        item.Name = dto.Name;

        // For example a DTO whose value type is List gets a ListTagMetadata, and only its list
        // values and display values are set; any type the type mapper does not match becomes
        // StringTagMetadata and takes the string value and string type.
        switch (item)
        {
            case BooleanTagMetadata boolean:
                boolean.BoolValue = dto.BooleanValue;
                break;
            case DateTimeTagMetadata dateTime:
                dateTime.DateTimeValue = dto.DateTimeValue;
                break;
            case DecimalTagMetadata @decimal:
                @decimal.DecimalValue = dto.DecimalValue;
                break;
            case IntegerTagMetadata integer:
                integer.IntegerValue = dto.IntegerValue;
                break;
            case ListTagMetadata list:
                list.ListValues = dto.ListValue;
                list.ListDisplayValues = dto.ListDisplayValues;
                break;
            case StringTagMetadata text:
                text.StringValue = dto.StringValue;
                text.StringType = dto.StringType;
                break;
        }

        return item;
    }
}
