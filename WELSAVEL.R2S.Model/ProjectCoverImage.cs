/*
 * Serializable data contract carrying a project's cover image as raw bytes with its file
 * extension, identified by project id and URL slug.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public class ProjectCoverImage
    {
        [DataMember]
        public ProjectId ProjectId { get; set; }

        [DataMember]
        public UrlSlug UrlSlug { get; set; }

        [DataMember]

        public string FileExtension { get; set; }

        [DataMember]

        public byte[] Data { get; set; }

    }
}
