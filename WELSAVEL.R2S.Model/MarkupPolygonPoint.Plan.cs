namespace WELSAVEL.R2S.Model
{
    public partial class MarkupPolygonPoint
    {
        /// <summary>
        /// The point on a flat image: <see cref="XOrPan"/> and <see cref="YOrTilt"/>.
        /// </summary>
        public double X => XOrPan ?? 0;

        /// <summary>
        /// A missing value reads as 0, so an unset coordinate puts the point on that axis's origin.
        /// </summary>
        public double Y => YOrTilt ?? 0;
    }
}
