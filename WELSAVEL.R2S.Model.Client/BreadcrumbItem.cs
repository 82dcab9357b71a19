namespace WELSAVEL.R2S.Model.Client;

public partial class BreadcrumbItem
{
    /// <summary>
    /// Marks the step of the page being shown, which links nowhere.
    /// </summary>
    public const bool CurrentPage = true;

    public BreadcrumbItem()
    {
    }

    /// <summary>
    /// A null url is stored as an empty string, so Url is never null after this constructor.
    /// </summary>
    public BreadcrumbItem(string text, string? url, bool isCurrentPage = false)
    {
        Text = text;
        Url = url ?? string.Empty;
        IsCurrentPage = isCurrentPage;
    }

    public bool IsCurrentPage { get; set; }
}
