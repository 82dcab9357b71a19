/*
 * Describes a space: integer id, resource GUID, name, integer project id and bounding box.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class SpaceDto
    {
        public int SpaceId { get; set; }
        public Guid ResourceId { get; set; }
        public string Name { get; set; }
        public int ProjectId { get; set; }

        public BoundingBoxApiDto BoundingBox { get; set; }
    }
}
