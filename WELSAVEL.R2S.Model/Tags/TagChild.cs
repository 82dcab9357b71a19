using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags.Interface;


namespace WELSAVEL.R2S.Model.Tags
{
    public class TagChild : ITagCard, ITagHierarchyItem
    {
        #region Properties
        /// <summary>
        /// Nullable. The unique Id of the parent datatag. 
        /// NULL indicates this is a top level datatag.
        /// </summary>
        public TagId? ParentTagId { get; set; }

        /// <summary>
        /// Nullable. The unique Id of the datatag.
        /// This is nullable.
        /// </summary>
        public TagId? TagId { get; set; }

        /// <summary>
        /// Public access to the Tag's DataTagset or domain identifier.
        /// </summary>
        public TagDatasetId? TagDatasetId { get; set; }

        /// <summary>
        /// The name of the datatag.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The long form description of the tag
        /// </summary>
        public string Description { get; set; }

        #region Badge Properties
        /// <summary>
        /// Nullable. ARGB hotspot badge overlay colour. If NULL is returned then the Tag colour setting should be resolved.
        /// </summary>
        public int? BadgeColour { get; set; }

        /// <summary>
        /// Nullable. Badge text to be overlaid on the underlying Hotspot. If NULL is returned then the Tag Badge setting should be resolved.
        /// </summary>
        public string BadgeText { get; set; }
        #endregion Badge Properties

        /// <summary>
        /// Null means the count is unknown; HasChildren treats it like zero.
        /// </summary>
        public int? ChildCount { get; set; }

        public int? TaskCount { get; set; }

        /// <summary>
        /// A null count compares as false, so a tag whose ChildCount and TaskCount are both null
        /// reports no children.
        /// </summary>
        public bool HasChildren => ChildCount > 0 || TaskCount > 0;

        /// <summary>
        /// Read-only alias of TagId, so it always follows TagId and is null whenever TagId is.
        /// </summary>
        public TagId? Id => TagId;

        /// <summary>
        /// Starts false until the child items have been fetched and assigned.
        /// </summary>
        public bool AreChildrenLoaded { get; set; } = false;

        public bool IsExpanded { get; set; } = false;

        /// <summary>
        /// Indicates whether this tag has one or more attachments.
        /// </summary>
        public bool HasAttachment { get; set; }

        #endregion Properties

    }
}
