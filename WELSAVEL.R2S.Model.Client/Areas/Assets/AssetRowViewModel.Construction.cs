using System.Globalization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public partial class AssetRowViewModel
    {
        /// <summary>
        /// Computes every display field once, here, so later changes to the asset do not show in
        /// the row.
        /// </summary>
        public AssetRowViewModel(Project project, Asset item, IDictionary<AssetClassId?, LookupDto<AssetClassId>> assetClassLookup)
        {
            this.project = project;
            this.item = item;
            this.assetClassLookup = assetClassLookup;

            // Looks up the description by the asset's runtime type, and falls back to the
            // AssetType name.
            assetTypeDescription = assetTypeDescriptionsByType.TryGetValue(item.GetType(), out var description)
                ? description
                : item.AssetType.ToString();

            DisplayName = item.Name;
            // Needs the asset to have an AssetId.
            Url = ModelRoutes.GetAssetViewRoute(project.UrlSlug, item.AssetId!.Value, null);
            EditUrl = $"model/projects/{project.UrlSlug}/assets/{item.AssetIntId}/edit";
            // With no class id, or a class missing from the lookup, the class shows as empty.
            Class = item.AssetClassId is { } assetClassId && assetClassLookup.TryGetValue(assetClassId, out var lookup)
                ? lookup.DisplayName
                : string.Empty;
            AssetTypeDescription = assetTypeDescription;
            // "g" gives the short date and time in the user's culture; with no update time the
            // field is empty.
            LastUpdatedLocal = item.LastUpdatedUtc?.ToLocalTime().ToString("g", CultureInfo.CurrentCulture) ?? string.Empty;
            // "0.###" keeps at most three decimals: 1.23456 shows as "1.235" and 2 shows as "2".
            PositionX = item.Position?.X.ToString("0.###", CultureInfo.CurrentCulture) ?? string.Empty;
            PositionY = item.Position?.Y.ToString("0.###", CultureInfo.CurrentCulture) ?? string.Empty;
            PositionZ = item.Position?.Z.ToString("0.###", CultureInfo.CurrentCulture) ?? string.Empty;
        }
    }
}
