/*
 * Builds the asset search view model from a permission checker, and turns each asset into a row
 * view model.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public partial class AssetSearchViewModel
    {
        public AssetSearchViewModel(IPermissionChecker permissions)
        {
            this.permissions = permissions;
            CanEdit = permissions.HasPermission(Permission.ManageAssets);
        }

        /// <summary>
        /// Every row shares this view model's Project and assetClassLookup.
        /// </summary>
        private AssetRowViewModel CreateRowViewModel(Asset asset) => new(Project, asset, assetClassLookup);
    }
}
