using System;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Asset class record tied to a project. The three ids are nullable, so code reading them must
    /// handle a missing value. RowVersion holds the row version bytes as they were set.
    /// </summary>
    public class AssetClass
    {
        /// <summary>
        /// Injected project context manager.
        /// </summary>
        readonly IProjectContext context;

        /// <summary>
        /// Unique numeric key for an asset class.
        /// </summary>
        public AssetClassId? AssetClassId { get; set; }

        /// <summary>
        /// Composite unique Id for an asset class.
        /// </summary>
        public Guid? ResourceId { get; set; }

        /// <summary>
        /// A project this asset class relates to.
        /// </summary>
        public ProjectId? ProjectId { get; set; }

        /// <summary>
        /// Asset class name.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Asset class description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Optional Asset Class bootstrap icon name.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Byte array for the row version.
        /// </summary>
        public byte[] RowVersion { get; set; }
    }
}
