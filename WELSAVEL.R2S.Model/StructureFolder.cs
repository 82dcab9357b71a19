/*
 * Holds one folder node of a structure tree, linked upward through ParentFolder;
 * StructureFolderAsset items point to their folder the same way through their own ParentFolder.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Source;


namespace WELSAVEL.R2S.Model
{
    /// <summary>
    /// Summary of a structure folder.
    /// </summary>
    public partial class StructureFolder : IStructureFolderItem
    {
        private readonly IProjectContext projectContext;

        #region Properties

        public EntityComponentCollection Components { get; } = [];

        public StructureFolder ParentFolder { get; set; }

        public string Name { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Get-only with no initializer, so it can be assigned only in a constructor.
        /// </summary>
        public StructureFolderId StructureFolderId { get; }

        public int ChildItemCount { get; set; }

        #endregion
    }
}
