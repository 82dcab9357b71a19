/*
 * One tag link: its own id plus the linked tag's id, name, dataset id and dataset name.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class TagLinkDto
{
    public Guid TagLinkId { get; set; }
    public Guid TagId { get; set; }
    public string TagName { get; set; }
    public Guid TagDatasetId { get; set; }
    public string TagDatasetName { get; set; }
}
