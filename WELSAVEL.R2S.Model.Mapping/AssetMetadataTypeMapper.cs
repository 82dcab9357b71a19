using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Creates the asset metadata class that holds a value of a metadata type.
/// </summary>
public class AssetMetadataTypeMapper
{
    public AssetMetadata CreateModelItem(MetadataType metadataType)
    {
        return metadataType switch
        {
            MetadataType.Boolean => new BooleanAssetMetadata(),
            MetadataType.DateTime => new DateTimeAssetMetadata(),
            MetadataType.Decimal => new DecimalAssetMetadata(),
            MetadataType.Integer => new IntegerAssetMetadata(),
            MetadataType.URL => new UrlAssetMetadata(),
            _ => new StringAssetMetadata(),
        };
    }
}
