/*
 * A link from one tag to another within a project. It carries a reciprocal flag and row-version
 * bytes alongside the two tag IDs.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagConnection
{
    private readonly IProjectContext context;

    public TagConnectionId? TagConnectionId { get; set; }
    public Guid? ResourceId { get; set; }
    public ProjectId? ProjectId { get; set; }
    /// <summary>
    /// FromTagId and ToTagId give the link its direction; both are nullable, so a new link may be
    /// built before either end is set.
    /// </summary>
    public TagId? FromTagId { get; set; }
    public TagId? ToTagId { get; set; }
    public bool IsReciprocal { get; set; }
    public byte[]? RowVersion { get; set; }
}
