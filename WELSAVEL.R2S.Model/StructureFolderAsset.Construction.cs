/*
 * Builds a folder asset tied to a project context, keeping the typed asset id and its number as
 * Id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class StructureFolderAsset
    {
        public StructureFolderAsset(IProjectContext projectContext, AssetId assetId)
        {
            this.projectContext = projectContext;
            AssetId = assetId;
            Id = assetId.Value;
        }
    }
}
