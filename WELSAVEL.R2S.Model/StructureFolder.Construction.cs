/*
 * Builds a structure folder tied to a project context, keeping both the typed id and its plain
 * number as Id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class StructureFolder
    {
        public StructureFolder(IProjectContext projectContext, StructureFolderId structureFolderId)
        {
            this.projectContext = projectContext;
            StructureFolderId = structureFolderId;
            Id = structureFolderId.Value;
        }
    }
}
