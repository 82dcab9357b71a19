/*
 * Requested page number and page size for a paged query, both plain settable ints.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    public class PagedCollectionRequest
    {
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
