/*
 * Builds the placement config, keeping the given project context in its context field.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class AssetHotspotPlacementConfig
    {
        public AssetHotspotPlacementConfig(IProjectContext context)
        {
            this.context = context;
        }
    }
}
