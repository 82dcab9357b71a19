// Stand-in for the R2S backend: the folder tree that holds a project's assets; folders and assets can be moved.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class StructureFolderService(ModelStore store) : IStructureFolderService
{
    public Task<IList<StructureFolderItemDto>> GetRootStructureFolders(ProjectId projectId, string filterText)
    {
        lock (store)
        {
            store.GetProject(projectId);
            return Task.FromResult(Folders(projectId, null, filterText));
        }
    }

    public Task<IList<StructureFolderItemDto>> GetChildStructureFolders(ProjectId projectId, StructureFolderId structureFolderId, string filterText)
    {
        lock (store)
        {
            GetFolder(projectId, structureFolderId);
            return Task.FromResult(Folders(projectId, structureFolderId, filterText));
        }
    }

    public Task<IList<StructureFolderItemDto>> GetChildStructureItems(ProjectId projectId, StructureFolderId structureFolderId, int startOffset, int pageSize, string filterText)
    {
        lock (store)
        {
            GetFolder(projectId, structureFolderId);
            IEnumerable<StructureFolderItemDto> assets = store.Assets
                .Where(asset => asset.ProjectId == projectId && asset.StructureFolderId == structureFolderId && Matches(asset.Asset.Name, filterText))
                .OrderBy(asset => asset.Asset.Name, StringComparer.OrdinalIgnoreCase)
                .Select(asset => new StructureFolderItemDto
                {
                    Id = asset.AssetId.Value,
                    Name = asset.Asset.Name,
                    IsAsset = true,
                    AssetType = asset.Asset.AssetType,
                    AssetClassId = asset.Asset.AssetClassId ?? default,
                });
            IList<StructureFolderItemDto> items = Folders(projectId, structureFolderId, filterText)
                .Concat(assets)
                .Skip(startOffset)
                .Take(pageSize)
                .ToList();
            return Task.FromResult(items);
        }
    }

    public Task MoveStructureFolder(ProjectId projectId, StructureFolderId structureFolderId, StructureFolderId? destinationStructureFolderId)
    {
        lock (store)
        {
            StructureFolderRecord folder = GetFolder(projectId, structureFolderId);
            for (StructureFolderId? ancestor = destinationStructureFolderId; ancestor.HasValue; ancestor = GetFolder(projectId, ancestor.Value).ParentStructureFolderId)
            {
                if (ancestor == structureFolderId)
                    throw new FaultException("A folder cannot be moved into itself or into one of its sub-folders.");
            }
            folder.ParentStructureFolderId = destinationStructureFolderId;
        }
        return Task.CompletedTask;
    }

    public Task MoveAsset(ProjectId projectId, AssetId assetId, StructureFolderId sourceStructureFolderId, StructureFolderId destinationStructureFolderId)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            if (asset.StructureFolderId != sourceStructureFolderId)
                throw new FaultException("The asset is no longer in the folder it was moved from.");
            GetFolder(projectId, destinationStructureFolderId);
            asset.StructureFolderId = destinationStructureFolderId;
        }
        return Task.CompletedTask;
    }

    private StructureFolderRecord GetFolder(ProjectId projectId, StructureFolderId structureFolderId)
    {
        return store.StructureFolders.SingleOrDefault(folder => folder.StructureFolderId == structureFolderId && folder.ProjectId == projectId)
            ?? ModelStore.NotFound<StructureFolderRecord>("folder");
    }

    /// <summary>
    /// The sub-folders of a folder (or the root folders) that match the filter or hold assets that do.
    /// </summary>
    private IList<StructureFolderItemDto> Folders(ProjectId projectId, StructureFolderId? parentId, string filterText)
    {
        return store.StructureFolders
            .Where(folder => folder.ProjectId == projectId && folder.ParentStructureFolderId == parentId && HasMatch(folder, filterText))
            .OrderBy(folder => folder.Name, StringComparer.OrdinalIgnoreCase)
            .Select(folder => new StructureFolderItemDto
            {
                Id = folder.StructureFolderId.Value,
                Name = folder.Name,
                ChildItemCount = store.StructureFolders.Count(child => child.ParentStructureFolderId == folder.StructureFolderId)
                    + store.Assets.Count(asset => asset.StructureFolderId == folder.StructureFolderId),
            })
            .ToList();
    }

    private bool HasMatch(StructureFolderRecord folder, string filterText)
    {
        return Matches(folder.Name, filterText)
            || store.Assets.Any(asset => asset.StructureFolderId == folder.StructureFolderId && Matches(asset.Asset.Name, filterText))
            || store.StructureFolders.Any(child => child.ParentStructureFolderId == folder.StructureFolderId && HasMatch(child, filterText));
    }

    private static bool Matches(string name, string filterText)
    {
        return string.IsNullOrWhiteSpace(filterText) || (name ?? string.Empty).Contains(filterText.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
