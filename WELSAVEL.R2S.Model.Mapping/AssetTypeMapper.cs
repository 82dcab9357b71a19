using System;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps between asset types and the asset classes of the model.
/// </summary>
public class AssetTypeMapper
{
    private readonly IProjectContext projectContext;

    public AssetTypeMapper()
    {
    }

    public AssetTypeMapper(IProjectContext projectContext)
    {
        this.projectContext = projectContext;
    }

    /// <summary>
    /// Creates an asset of the class that represents the asset type.
    /// </summary>
    public Asset CreateModelItem(AssetType assetType)
    {
        return assetType switch
        {
            AssetType.Spherical => new SphericalImageAsset(projectContext),
            AssetType.Image => new FlatImageAsset(projectContext),
            _ => new Asset(projectContext) { AssetType = assetType },
        };
    }

    /// <summary>
    /// Gets the asset type of an asset class, or null when the class stands for no single type.
    /// </summary>
    public AssetType? ToAssetType(Type assetClrType)
    {
        if (assetClrType == typeof(SphericalImageAsset))
        {
            return AssetType.Spherical;
        }

        if (assetClrType == typeof(FlatImageAsset))
        {
            return AssetType.Image;
        }

        return null;
    }
}
