/*
 * The display name is the dataset name, and it is null when that is null.
 */
namespace WELSAVEL.R2S.Model.Tags;

public partial class TagDataset
{
    public string? DisplayName => Name;
}
