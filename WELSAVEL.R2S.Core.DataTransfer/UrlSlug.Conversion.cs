namespace WELSAVEL.R2S.Core.DataTransfer;

public partial class UrlSlug
{
    /// <summary>
    /// A slug is used as the text it stands for in addresses.
    /// </summary>
    public static implicit operator string?(UrlSlug? urlSlug) => urlSlug?.Value;
}
