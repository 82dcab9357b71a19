/*
 * Reads and moves structure folders and assets through a remote structure folder service, with
 * each request wrapped by the injected service caller. Each request carries a project id. Each
 * returned list goes through the mapper, together with the project context, to become model items.
 * Loading a folder's child items depends on a PagingState component already attached to that
 * folder, whose offset and page size pick a single page.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteStructureFolderSource : IStructureFolderSource
    {
        /// <summary>
        /// Supplies the project id for every call except the root query, and is passed to the
        /// mapper on each conversion.
        /// </summary>
        private readonly IProjectContext projectContext;
        private readonly IServiceCaller<IStructureFolderService> structureFolderServiceCaller;
        private readonly StructureFolderItemMapper mapper;

        public async Task<IEnumerable<StructureFolder>> GetRootStructureFolders(ProjectId projectId, string filterText)
        {
            var items = await structureFolderServiceCaller.CallAsync(
                service => service.GetRootStructureFolders(projectId, filterText));

            // Any mapped item that is not a StructureFolder is dropped by OfType rather than
            // raising an error.
            return mapper.ToModelItems(projectContext, items).OfType<StructureFolder>();
        }

        public async Task<IEnumerable<StructureFolder>> GetChildStructureFolders(StructureFolder structureFolder, string filterText)
        {
            var items = await structureFolderServiceCaller.CallAsync(
                service => service.GetChildStructureFolders(projectContext.ProjectId, structureFolder.StructureFolderId, filterText));

            return mapper
                .ToModelItems(projectContext, items)
                .OfType<StructureFolder>();
        }

        public async Task<IEnumerable<IStructureFolderItem>> GetChildStructureItems(StructureFolder structureFolder, string filterText)
        {
            // Paging values come only from the folder's component, so callers must attach
            // PagingState before asking for children.
            if (structureFolder.Components.TryGet(out PagingState pagingState))
            {
                var childItems = await structureFolderServiceCaller.CallAsync(
                    service => service.GetChildStructureItems(
                        projectContext.ProjectId,
                        structureFolder.StructureFolderId,
                        pagingState.ChildStartOffset,
                        pagingState.ChildLoadPageSize,
                        filterText));

                // Unlike the folder queries, no type filter is applied, so every mapped item kind
                // is returned.
                return mapper.ToModelItems(projectContext, childItems);
            }

            throw new NotSupportedException("RemoteStructureFolderSource expects PagingState component to be present.");
        }

        public async Task MoveStructureFolder(StructureFolder structureFolder, StructureFolder destinationStructureFolder)
        {
            // A null destination sends a null folder id to the service instead of being
            // dereferenced.
            await structureFolderServiceCaller.CallAsync(service => service.MoveStructureFolder(
                    projectContext.ProjectId,
                    structureFolder.StructureFolderId,
                    destinationStructureFolder == null ? null : destinationStructureFolder.StructureFolderId));
        }

        /// <summary>
        /// Unlike MoveStructureFolder, both parent folders are dereferenced directly, so each must
        /// be non-null.
        /// </summary>
        public async Task MoveAsset(StructureFolderAsset structureFolderAsset, StructureFolder sourceParentStructureFolder, StructureFolder destinationStructureFolder)
        {
            await structureFolderServiceCaller.CallAsync(service => service.MoveAsset(
                    projectContext.ProjectId,
                    structureFolderAsset.AssetId,
                    sourceParentStructureFolder.StructureFolderId,
                    destinationStructureFolder.StructureFolderId));
        }
    }
}
