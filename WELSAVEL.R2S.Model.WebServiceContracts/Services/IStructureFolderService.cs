using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IStructureFolderService
{
    Task<IList<StructureFolderItemDto>> GetRootStructureFolders(ProjectId projectId, string filterText);

    Task<IList<StructureFolderItemDto>> GetChildStructureFolders(ProjectId projectId, StructureFolderId structureFolderId, string filterText);

    /// <summary>
    /// Gets a page of the folders and assets in the folder.
    /// </summary>
    Task<IList<StructureFolderItemDto>> GetChildStructureItems(ProjectId projectId, StructureFolderId structureFolderId, int startOffset, int pageSize, string filterText);

    /// <summary>
    /// Moves the folder into the destination folder, or to the root when there is none.
    /// </summary>
    Task MoveStructureFolder(ProjectId projectId, StructureFolderId structureFolderId, StructureFolderId? destinationStructureFolderId);

    Task MoveAsset(ProjectId projectId, AssetId assetId, StructureFolderId sourceStructureFolderId, StructureFolderId destinationStructureFolderId);
}
