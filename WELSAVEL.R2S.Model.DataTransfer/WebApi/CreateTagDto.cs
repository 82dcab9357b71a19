/*
 * Carries a tag's dataset id, name and description as plain settable values.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class CreateTagDto
    {
        public Guid TagDatasetId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
