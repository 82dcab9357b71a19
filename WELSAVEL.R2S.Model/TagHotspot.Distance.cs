namespace WELSAVEL.R2S.Model
{
    public partial class TagHotspot
    {
        /// <summary>
        /// How far the tag is from the position it was searched from.
        /// </summary>
        public double DistanceToTag { get; set; }
    }
}
