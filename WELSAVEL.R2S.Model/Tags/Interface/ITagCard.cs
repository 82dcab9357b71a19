using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Tags.Interface
{
    /// <summary>
    /// Position and IsHidden have default bodies that return null and false. An implementer that
    /// declares neither reports no position and is never hidden.
    /// </summary>
    public interface ITagCard
    {
        TagId? TagId { get; set; }
        TagDatasetId? TagDatasetId { get; set; }
        string Name { get; set; }
        string Description { get; set; }

        int? BadgeColour { get; set; }

        string BadgeText { get; set; }

        bool HasAttachment { get; set; }

        /// <summary>
        /// Where the tag is, when it has a position.
        /// </summary>
        WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position => null;

        /// <summary>
        /// Whether the tag belongs to a dataset that is hidden.
        /// </summary>
        bool IsHidden => false;
    }

}
