/*
 * Settings for one dataset in a project: whether it is active, hierarchical and shown by default,
 * plus permission flags for adding tags and for editing names, descriptions, positions, labels,
 * metadata, links and attachments.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagDatasetSettings
{
    private readonly IProjectContext context;

    public TagDatasetId? TagDatasetId { get; set; }
    public ProjectId? ProjectId { get; set; }
    public bool IsActive { get; set; }
    public bool IsHierarchical { get; set; }
    public bool CanManageAttachments { get; set; }
    public bool IsShownDefault { get; set; }
    public bool CanAddTags { get; set; }
    public bool CanEditTags { get; set; }
    public bool CanEditNameAndDescription { get; set; }
    public bool CanEditPositionCoordinates { get; set; }
    public bool CanEditLabels { get; set; }
    public bool CanEditMetadata { get; set; }
    public bool CanEditLinks { get; set; }
    /// <summary>
    /// Row-version bytes for this settings record, kept apart from the RowVersion on TagDataset.
    /// </summary>
    public byte[]? RowVersion { get; set; }
}
