/*
 * Maps a flat list of structure tree entries, each flagged as asset or folder, into model items
 * that all share the given project context.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps the items of the structure (folder) tree: folders, and the assets in them.
/// </summary>
public class StructureFolderItemMapper
{
    public IEnumerable<IStructureFolderItem> ToModelItems(IProjectContext projectContext, IEnumerable<StructureFolderItemDto> dtos)
    {
        // ToList runs the mapping at once, so the result can be enumerated again without building
        // new items each time.
        return dtos.Select(dto => ToModelItem(projectContext, dto)).ToList();
    }

    private static IStructureFolderItem ToModelItem(IProjectContext projectContext, StructureFolderItemDto dto)
    {
        // The same numeric Id becomes an AssetId for assets and a StructureFolderId for folders;
        // only assets get the type and class fields.
        if (dto.IsAsset)
        {
            return new StructureFolderAsset(projectContext, new AssetId(dto.Id))
            {
                Name = dto.Name,
                ChildItemCount = dto.ChildItemCount,
                AssetType = dto.AssetType,
                AssetClassId = dto.AssetClassId,
            };
        }

        return new StructureFolder(projectContext, new StructureFolderId(dto.Id))
        {
            Name = dto.Name,
            ChildItemCount = dto.ChildItemCount,
        };
    }
}
