/*
 * Gives the asset search page the localised title for assets.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public partial class AssetSearchViewModel
    {
        protected override string GetPageTitle() => ModelClientStrings.Assets;
    }
}
