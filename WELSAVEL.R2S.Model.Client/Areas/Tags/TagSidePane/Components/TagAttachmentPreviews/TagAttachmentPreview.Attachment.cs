/*
 * Switches the attachment preview to one attachment and resets the image view so that each new
 * file starts unzoomed.
 */
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components.TagAttachmentPreviews
{
    public partial class TagAttachmentPreview
    {
        /// <summary>
        /// Only images can be zoomed.
        /// </summary>
        private bool CanZommOutOrIn => SourceType == ImageType;

        /// <summary>
        /// Shows an attachment of the tag: its title, date, and the file to preview.
        /// </summary>
        private void SetTagAttachment(TagAttachment tagAttachment)
        {
            TagAttachment = tagAttachment;
            // With no attachment list the index falls back to 0; a list's IndexOf gives -1 when
            // the attachment is not in it.
            TagAttachmentIndex = TagAttachments?.IndexOf(tagAttachment) ?? 0;
            ModalTitle = tagAttachment.FileName;
            TagAttachmentDateString = tagAttachment.CreatedDateLocalString;
            FileExtension = System.IO.Path.GetExtension(tagAttachment.FileName);
            // The preview kind follows the attachment's icon name, and any other icon is shown as
            // a plain file.
            SourceType = tagAttachment.FontAwesomeIconName switch
            {
                "fa-file-image" => ImageType,
                "fa-file-pdf" => PdfType,
                "fa-file-video" => VideoType,
                _ => FileType
            };
            // The file name is URL-escaped, so spaces or slashes in it stay inside one path
            // segment.
            Source = $"/Model/TagAttachments/{Tag?.Id}/Files/{Uri.EscapeDataString(tagAttachment.FileName)}";
            zoomLevel = 1;
            imageOffsetLeft = 0;
            imageOffsetTop = 0;
        }
    }
}
