namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// The size of the poster image an asset is shown with before its tiles load.
    /// </summary>
    public class PosterManifest
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
