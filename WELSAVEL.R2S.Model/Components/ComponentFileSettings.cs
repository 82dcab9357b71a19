namespace WELSAVEL.R2S.Model.Components
{
    /// <summary>
    /// These settings are injected and control component file uploads.
    /// </summary>
    public class ComponentFileSettings
    {
        /// <summary>
        /// Maximum allowable component file size.  Default set to 300mb.
        /// </summary>
        public int MaximumFileSizeInBytes { get; set; } = (1024 * 1024) * 300;

        /// <summary>
        /// Supported component file extensions.
        /// </summary>
        public string[] SupportedFileExtensions { get; set; } = new string[] { ".ZIP" };
    }
}
