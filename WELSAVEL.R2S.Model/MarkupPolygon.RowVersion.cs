namespace WELSAVEL.R2S.Model
{
    public partial class MarkupPolygon
    {
        /// <summary>
        /// The version of the stored markup this one was read from; saving over a newer version faults.
        /// </summary>
        public byte[] RowVersion { get; set; }
    }
}
