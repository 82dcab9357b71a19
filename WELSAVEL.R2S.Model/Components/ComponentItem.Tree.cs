namespace WELSAVEL.R2S.Model.Components
{
    public partial class ComponentItem
    {
        /// <summary>
        /// The older name of <see cref="Id"/>.
        /// </summary>
        public int Value => Id;

        /// <summary>
        /// Falls back to the item type when the name is null or empty, so unnamed items still show
        /// a label.
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(Name) ? Type : Name;

        /// <summary>
        /// False both when Items is null and when it is empty.
        /// </summary>
        public bool HasChildren => ChildItemCount > 0;

        /// <summary>
        /// Whether the item is shown in the component hierarchy.
        /// </summary>
        public bool IncludeInHierarchy { get; set; } = true;
    }
}
