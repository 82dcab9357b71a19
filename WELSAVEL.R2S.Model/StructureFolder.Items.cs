/*
 * Fetches child items from the context's folder source, given this folder and the filter text.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class StructureFolder
    {
        public Task<IEnumerable<IStructureFolderItem>> GetChildStructureItems(string filterText) =>
            projectContext.StructureFolders.GetChildStructureItems(this, filterText);
    }
}
