/*
 * Carries only the tag id for creating a tag link.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagLinkCreateRequest
    {
        public Guid TagId { get; set; }
    }
}
