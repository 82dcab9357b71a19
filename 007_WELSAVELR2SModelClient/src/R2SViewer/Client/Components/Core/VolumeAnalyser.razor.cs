namespace WELSAVEL.R2S.Model.Client;

public class BreadcrumbItem
{
    public string Text { get; set; } = "";
    public string Url { get; set; } = "";
}
