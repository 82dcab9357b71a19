/// <summary>
/// Pairs a tag's id and name with its dataset's id and name.
/// </summary>
public class TagNameAndDatasetModel
{
    public Guid TagId { get; set; }
    public string? TagName { get; set; }
    public Guid TagDatasetId { get; set; }
    public string? TagDatasetName { get; set; }
}
