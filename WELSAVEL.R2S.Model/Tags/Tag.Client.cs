namespace WELSAVEL.R2S.Model.Tags
{
    public partial class Tag
    {
        /// <summary>
        /// The tag's id as a number, as used in addresses.
        /// </summary>
        public int? Id => TagId?.Value;

        /// <summary>
        /// Whether the tag belongs to a dataset that is hidden in the viewer.
        /// </summary>
        public bool IsHiddenDataset { get; set; }
    }
}
