/*
 * Tag id and name with an optional parent tag id and archived flag.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagIdNameDto
    {
        public Guid TagId { get; set; }
        public string Name { get; set; }
        public Guid? ParentTagId { get; set; }
        public bool IsArchived { get; set; }
    }
}
