using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Every attachment operation is scoped by Tag. DeleteTagAttachment takes the owning tag as
    /// well as the attachment, so the caller must keep both.
    /// </summary>
    public interface ITagAttachmentSource
    {
        /// <summary>
        /// Gets all tag attachments for a given tag id
        /// </summary>
        /// <param name="tag">TheTag for which to get the tag attachments for</param>
        Task<IList<TagAttachment>> FindAll(Tag tag);

        /// <summary>
        /// Deletes a single attachment
        /// </summary>
        /// <param name="tag">The tag to delete the attachment for</param>
        /// <param name="tagAttachment">The tag attachment to remove</param>
        Task DeleteTagAttachment(Tag tag, TagAttachment tagAttachment);

        /// <summary>
        /// Deletes all the attachments for a given tag
        /// </summary>
        /// <param name="tag">The tag to delete the attachmgents for</param>
        Task DeleteAllTagAttachments(Tag tag);

    }
}
