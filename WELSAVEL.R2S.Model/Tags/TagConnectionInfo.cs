/*
 * Card summary of a tag reached through a connection: the tag's dataset and type, its name and
 * description, and the connection's direction. It also carries badge and count data for display
 * through ITagCard.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags.Interface;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagConnectionInfo : ITagCard
{
    private readonly IProjectContext context;

    public TagConnectionId? TagConnectionId { get; set; }
    public TagDatasetId? TagDatasetId { get; set; }
    public DatasetType DatasetType { get; set; }
    public string? TagDatasetName { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public TagConnectionDirection Direction { get; set; }
    public TagId? TagId { get; set; }
    public string? BadgeText { get; set; }
    public int? BadgeColour { get; set; }
    /// <summary>
    /// The counts are nullable, so a missing count stays distinct from a count of zero.
    /// </summary>
    public int? ChildCount { get; set; }
    public int? TaskCount { get; set; }
    public bool HasAttachment { get; set; }
}
