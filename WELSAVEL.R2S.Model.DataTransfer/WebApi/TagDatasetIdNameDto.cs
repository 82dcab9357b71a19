/*
 * Pairs a tag dataset GUID with its name.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagDatasetIdNameDto
    {
        public Guid TagDatasetId { get; set; }

        public string Name { get; set; }
    }
}
