/*
 * Gets the asset by way of the substantiated folder asset.
 */
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model
{
    public partial class StructureFolderAsset
    {
        public Task<Asset> GetAsset() => GetSubstantiatedFolderAsset();
    }
}
