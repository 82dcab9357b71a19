/*
 * Browses a project's structure folders through an IStructureFolderService caller. A
 * StructureFolderItemMapper, built at construction, turns the returned folder items into model
 * items.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteStructureFolderSource
{
    public RemoteStructureFolderSource(IProjectContext projectContext, IServiceCaller<IStructureFolderService> structureFolderServiceCaller)
    {
        this.projectContext = projectContext;
        this.structureFolderServiceCaller = structureFolderServiceCaller;
        mapper = new StructureFolderItemMapper();
    }

    /// <summary>
    /// Gets all the assets in a folder (not its sub-folders) whose names match the filter.
    /// </summary>
    public async Task<IEnumerable<StructureFolderAsset>> GetAssetInfos(StructureFolder structureFolder, string filterText)
    {
        // Start offset 0 with page size int.MaxValue asks for every matching child item in one
        // page, so the service's paging is not used here.
        var childItems = await structureFolderServiceCaller.CallAsync(
            service => service.GetChildStructureItems(
                projectContext.ProjectId,
                structureFolder.StructureFolderId,
                0,
                int.MaxValue,
                filterText));

        // The child items include sub-folders too. OfType keeps only StructureFolderAsset items,
        // and ToList evaluates the query once before returning.
        return mapper.ToModelItems(projectContext, childItems).OfType<StructureFolderAsset>().ToList();
    }
}
