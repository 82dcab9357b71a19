namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Defines the width and height (2d extent) of a given shape.
    /// </summary>
    public class Dimension2D
    {
        /// <summary>
        /// 'Width'
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 'Height'
        /// </summary>
        public int Height { get; set; }
    }
}
