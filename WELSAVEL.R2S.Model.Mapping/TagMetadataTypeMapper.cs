using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags.Metadata;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Creates the tag metadata class that holds a value of a metadata type.
/// </summary>
public class TagMetadataTypeMapper
{
    public TagMetadata CreateModelItem(MetadataType metadataType)
    {
        return metadataType switch
        {
            MetadataType.Boolean => new BooleanTagMetadata(),
            MetadataType.DateTime => new DateTimeTagMetadata(),
            MetadataType.Decimal => new DecimalTagMetadata(),
            MetadataType.Integer => new IntegerTagMetadata(),
            MetadataType.List => new ListTagMetadata(),
            _ => new StringTagMetadata(),
        };
    }
}
