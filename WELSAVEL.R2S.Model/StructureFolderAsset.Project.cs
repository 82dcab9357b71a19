/*
 * Reads the project id from the context; it is null when the context is null.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model
{
    public partial class StructureFolderAsset
    {
        public ProjectId? ProjectId => projectContext?.ProjectId;
    }
}
