/*
 * Holds the display text and target URL of one breadcrumb entry; neither starts out null.
 */
namespace WELSAVEL.R2S.Model.Client;

public partial class BreadcrumbItem
{
    public string Text { get; set; } = "";
    public string Url { get; set; } = "";
}
