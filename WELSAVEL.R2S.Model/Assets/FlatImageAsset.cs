/*
 * An Asset whose constructor passes the project context to the base and presets AssetType to
 * Image; all other behaviour comes from Asset.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// A flat (photographic) image asset.
    /// </summary>
    public class FlatImageAsset : Asset
    {
        public FlatImageAsset(IProjectContext projectContext)
            : base(projectContext)
        {
            AssetType = AssetType.Image;
        }
    }
}
