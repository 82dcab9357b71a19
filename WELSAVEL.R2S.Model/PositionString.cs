/*
 * Holds X, Y and Z coordinates as strings, null until set.
 */
namespace WELSAVEL.R2S.Model
{
    public class PositionString
    {
        public string X { get; set; }
        public string Y { get; set; }
        public string Z { get; set; }
    }
}
