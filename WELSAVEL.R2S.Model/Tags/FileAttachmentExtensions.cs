/*
 * Maps a file name's extension to a FontAwesome icon name, so each attachment shows an icon for
 * its kind of file.
 */
#nullable enable
using System;
using System.IO;

namespace WELSAVEL.R2S.Model.Tags
{
    public static class FileAttachmentExtensions
    {
        /// <summary>
        /// Gets the name of the FontAwesome icon that shows the kind of file, from the file name's extension.
        /// </summary>
        public static string GetFileAttachmentIconName(this string? fileName)
        {
            // A null name is read as empty, and the extension is lower-cased. So "Report.PDF"
            // gives ".pdf" and then "fa-file-pdf", while a name with no extension or an unlisted
            // one, such as "notes", falls to "fa-file".
            return Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant() switch
            {
                ".pdf" => "fa-file-pdf",
                ".doc" or ".docx" or ".odt" or ".rtf" => "fa-file-word",
                ".xls" or ".xlsx" or ".ods" or ".csv" => "fa-file-excel",
                ".ppt" or ".pptx" or ".odp" => "fa-file-powerpoint",
                ".jpg" or ".jpeg" or ".png" or ".gif" or ".bmp" or ".tif" or ".tiff" or ".svg" or ".webp" => "fa-file-image",
                ".mp4" or ".mov" or ".avi" or ".mkv" or ".webm" => "fa-file-video",
                ".mp3" or ".wav" or ".ogg" or ".m4a" => "fa-file-audio",
                ".zip" or ".rar" or ".7z" or ".gz" or ".tar" => "fa-file-archive",
                ".txt" or ".log" or ".md" => "fa-file-alt",
                _ => "fa-file",
            };
        }
    }
}
