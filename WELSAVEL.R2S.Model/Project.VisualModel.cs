using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model
{
    public partial class Project
    {
        /// <summary>
        /// A project that is not loaded (yet): it has no sources.
        /// </summary>
        public Project()
        {
        }

        /// <summary>
        /// Whether the project has plans to show in the minimap (known once the bounding boxes are loaded).
        /// </summary>
        public bool HasMinimap => cachedProjectBoundingBox?.SecondAssetsBoundingBoxes.Count > 0;

        /// <summary>
        /// Loads the boxes on the first call and returns the cached set afterwards. HasMinimap and
        /// CanMeasureHeightDepth stay false until some caller has awaited this.
        /// </summary>
        public Task<ProjectBoundingBox> GetBoundingBox() => GetBoundingBoxesAsync();

        /// <summary>
        /// Scoped to this project's id. The move methods below act only on the folders and assets
        /// passed in.
        /// </summary>
        public Task<IEnumerable<StructureFolder>> GetRootStructureFolders(string filterText) =>
            Context.StructureFolders.GetRootStructureFolders(ProjectId, filterText);

        public Task MoveStructureFolder(StructureFolder structureFolder, StructureFolder destinationStructureFolder) =>
            Context.StructureFolders.MoveStructureFolder(structureFolder, destinationStructureFolder);

        public Task MoveAsset(StructureFolderAsset structureFolderAsset, StructureFolder sourceParentStructureFolder, StructureFolder destinationStructureFolder) =>
            Context.StructureFolders.MoveAsset(structureFolderAsset, sourceParentStructureFolder, destinationStructureFolder);
    }
}
