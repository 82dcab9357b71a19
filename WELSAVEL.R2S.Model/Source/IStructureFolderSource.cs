using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Navigation of the structure folder tree. Only the root call takes a ProjectId. Every deeper
    /// call starts from a StructureFolder already returned, so walking the tree means calling
    /// GetRootStructureFolders first and then descending. Every read takes a filterText, which is
    /// described as filtering assets, so pass the same value at each level to keep the levels
    /// consistent. MoveAsset needs the asset's current parent as well as the destination, so the
    /// caller must keep track of which folder each asset was reached through.
    /// </summary>
    public interface IStructureFolderSource
    {
        /// <summary>
        /// Gets the root level of the structure folders.
        /// </summary>
        /// <param name="projectId">The id of the project for which to get the structure folders</param>
        /// <param name="filterText">The text that identifies which assets to filter on</param>
        /// <returns>A list of the folders</returns>
        Task<IEnumerable<StructureFolder>> GetRootStructureFolders(ProjectId projectId, string filterText);
        /// <summary>
        /// Get the child structure folders for a given structure folder.
        /// </summary>
        /// <param name="structureFolder">The structure folder in which to search for child folders</param>
        /// <param name="filterText">The text that identifies which assets to filter on</param>
        /// <returns>A list of structure folders</returns>
        Task<IEnumerable<StructureFolder>> GetChildStructureFolders(StructureFolder structureFolder, string filterText);

        /// <summary>
        /// Gets all the child structure items (folders and assets) for a given folder
        /// </summary>
        /// <param name="structureFolder">The structure folder for which to get the child items for</param>
        /// <param name="filterText">The text that identifies which assets to filter on</param>
        /// <returns>A list of structure folder items</returns>
        Task<IEnumerable<IStructureFolderItem>> GetChildStructureItems(StructureFolder structureFolder, string filterText);

        /// <summary>
        /// Gets all the assets for a given structure folder
        /// </summary>
        /// <param name="structureFolder">The structure folder which has the assets to get</param>
        /// <param name="filterText">The text that identifies which assets to filter on</param>
        /// <returns>A list of asset info for the assets associated with that structure folder</returns>
        Task<IEnumerable<StructureFolderAsset>> GetAssetInfos(StructureFolder structureFolder, string filterText);

        /// <summary>
        /// Move a given structure folder to be under a different structure folder
        /// </summary>
        /// <param name="structureFolder">The structure folder that you wish to move</param>
        /// <param name="destinationStructureFolder">The folder under which to move the first structure folder to.</param>
        Task MoveStructureFolder(StructureFolder structureFolder, StructureFolder destinationStructureFolder);

        /// <summary>
        /// Move a particular asset from it's current parent structure folder to a new parent structure folder
        /// </summary>
        /// <param name="structureFolderAsset">the asset that you wish to move</param>
        /// <param name="sourceParentStructureFolder">The structure folder from which the asset is being moved from</param>
        /// <param name="destinationStructureFolder">the structure folder that the asset is being moved to</param>
        Task MoveAsset(StructureFolderAsset structureFolderAsset, StructureFolder sourceParentStructureFolder, StructureFolder destinationStructureFolder);
        
    }
}
