/*
 * Page size and page number for taking one page of items.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public interface IPageParameters
    {
        int PageSize { get; }
        int Page { get; }
    }
}
