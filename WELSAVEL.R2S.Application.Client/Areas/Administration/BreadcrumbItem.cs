namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

/// <summary>
/// One step of the breadcrumb trail shown at the top of an administration page.
/// </summary>
public class BreadcrumbItem
{
    /// <summary>
    /// Gets or sets the text of the step.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the address the step links to; the current page has none.
    /// </summary>
    public string Url { get; set; }
}
