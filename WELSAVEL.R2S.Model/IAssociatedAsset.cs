/*
 * Links an item to an asset and to a tag, either of which may be absent.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model
{
    /// <summary>
    /// Common interface
    /// </summary>
    public interface IAssociatedAsset
    {
        public AssetId? AssociatedAssetId { get; set; }
        public TagId? AssociatedTagId { get; set; }
    }
}
