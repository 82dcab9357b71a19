/*
 * Gathers a tag's id, name, description, optional parent id, archived flag and position, plus
 * lists of its metadata values, links to other tags and tag classes.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagInfoDto
    {
        public Guid TagId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid? ParentTagId { get; set; }
        public bool IsArchived { get; set; }
        public Vector3Dto Position { get; set; }
        public IList<TagDatasetMetadataWithValueDto> Metadata { get; set; }
        public IList<TagLinkDto> TagLinks { get; set; }
        public IList<TagClassModel> TagClasses { get; set; }
    }
}
