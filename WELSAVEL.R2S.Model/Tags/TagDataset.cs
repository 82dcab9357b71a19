/*
 * A project's tag dataset: a named group of tags with a URL slug, an icon, three display colours,
 * flags for activity, hierarchy, default visibility and adding tags, and a dataset type.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagDataset
{
    private readonly IProjectContext context;

    public TagDatasetId? TagDatasetId { get; set; }
    /// <summary>
    /// Unwraps TagDatasetId with the null-forgiving operator and .Value, so reading this before the
    /// ID is set throws instead of returning a default.
    /// </summary>
    public int TagDatasetIntId { get => TagDatasetId!.Value; }
    public Guid? ResourceId { get; set; }
    public ProjectId? ProjectId { get; set; }
    public UrlSlug? UrlSlug { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
    public bool IsHierarchical { get; set; }
    public bool IsShownDefault { get; set; }
    public bool CanAddTags { get; set; }
    /// <summary>
    /// The fill, hover and selected colours are plain ints, the same three values that
    /// TagDatasetColoursModel groups.
    /// </summary>
    public int FillColour { get; set; }
    public int HoverColour { get; set; }
    public int SelectedColour { get; set; }
    public string? Icon { get; set; }
    public DatasetType DatasetType { get; set; }
    public byte[]? RowVersion { get; set; }
}
