using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

/// <summary>
/// Chooses what the folder tree draws for assets; icon names come from AssetTypeIconHelper.
/// </summary>
public static class TreeHelper
{
    /// <summary>
    /// The svg icon drawn for an asset of a type in the folder tree.
    /// </summary>
    public static string GetSvgResource(AssetType assetType, IList<AssetClass>? projectAssetClasses) =>
        AssetTypeIconHelper.GetAssetTypeIconResourceName(assetType);
}
