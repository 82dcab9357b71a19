using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Components
{
    public partial class ComponentItem
    {
        /// <summary>
        /// Database key element.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Optional UUID for this element (must exist in the IFC).
        /// </summary>
        public Guid? Uuid { get; set; }

        /// <summary>
        /// Name of this item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Optional Item type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Child items (may be null).
        /// </summary>
        public IList<ComponentItem> Items { get; set; }

        /// <summary>
        /// Return the number of child elements or 0 if this element has no children.
        /// </summary>
        public int ChildItemCount => this.Items?.Count ?? 0;
    }
}
