using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Tags
{
    /// <summary>
    /// A node of the tag hierarchy as a source holds it once loaded: the tag named by a path segment and its child tags.
    /// </summary>
    public class TagHierarchyNavigationItem
    {
        public TagChild Tag { get; set; }

        /// <summary>
        /// Starts empty, so HasLeafNodes is false until children are added; a null list would make
        /// it throw.
        /// </summary>
        public IList<TagChild> LeafNodes { get; set; } = new List<TagChild>();

        public bool HasLeafNodes => LeafNodes.Count > 0;

        public string? Icon { get; set; }
    }
}
