/*
 * Data contract returning a project's resource id, title, region, optional delivery date and URL
 * slug; every member is written even when null, since EmitDefaultValue stays true.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    [DataContract]
    public class GetProjectResponseDto
    {
        [DataMember]
        public Guid ResourceId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Region { get; set; }

        [DataMember]
        public DateTime? DeliveryDate { get; set; }

        [DataMember]
        public UrlSlug UrlSlug { get; set; }
    }
}
