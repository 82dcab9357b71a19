namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    /// <summary>
    /// Holds no file content, only the target file id and the new file's name.
    /// </summary>
    public class ReplaceAssetDto
    {
        /// <summary>
        /// The existing asset file ID to be replaced
        /// </summary>
        public Guid AssetFileId { get; set; }

        /// <summary>
        /// The original filename of the new file
        /// </summary>
        public string OriginalFileName { get; set; }
    }
}
