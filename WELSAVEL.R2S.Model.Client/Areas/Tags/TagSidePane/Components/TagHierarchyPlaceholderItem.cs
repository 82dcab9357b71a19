/*
 * A plain, mutable tag-hierarchy node that only stores values. Each property simply reads or
 * writes its backing field, with two derived read-only properties.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags.Interface;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public class TagHierarchyPlaceholderItem : ITagHierarchyItem
    {


        #region Members

        private TagId? _ParentTagId;
        private TagId? _TagId;
        private int? _ChildCount;
        private bool _AreChildrenLoaded;
        private bool _IsExpanded;
        private string _Name = default!;

        #endregion Members
        #region Properties

        /// <summary>
        /// Id is a read-only alias of TagId.
        /// </summary>
        public TagId? Id { get { return TagId; } }
        public TagId? ParentTagId { get => _ParentTagId; set => _ParentTagId = value; }
        public TagId? TagId { get => _TagId; set => _TagId = value; }
        public int? ChildCount { get => _ChildCount; set => _ChildCount = value; }
        public bool AreChildrenLoaded { get => _AreChildrenLoaded; set => _AreChildrenLoaded = value; }
        public bool IsExpanded { get => _IsExpanded; set => _IsExpanded = value; }
        public string Name { get => _Name; set => _Name = value; }
        /// <summary>
        /// A null ChildCount counts as zero, so HasChildren is false both when the count is unknown
        /// and when it is 0. For example, a ChildCount of 3 gives true.
        /// </summary>
        public bool HasChildren { get { return (ChildCount ?? 0) > 0; } }

        #endregion Properties
    }
}
