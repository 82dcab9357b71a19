/*
 * One breadcrumb entry: a display name that defaults to "All Tags", and an optional tag id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client;

public partial class TagBreadcrumbItem
{
    public string Name { get; set; } = "All Tags";

    public TagId? TagId { get; set; }
}
