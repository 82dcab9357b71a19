/*
 * Converts item lists and result sets into collection responses, choosing the plain, paged or
 * offset shape by which parameters are passed. With no parameters, the items are wrapped as they
 * are.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Queries;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    public static class CollectionResponseExtensions
    {
        /// <summary>
        /// Treats the list as the full unpaged set, so it takes the page out here and reports
        /// items.Count as the total.
        /// </summary>
        public static CollectionResponse<T> ToCollectionResponse<T>(this IList<T> items,
            IPageParameters pageParameters = null)
        {
            if (pageParameters == null)
            {
                return new CollectionResponse<T>(items);
            }

            return new PagedCollectionResponse<T>(items.GetItemsOnPage(pageParameters.Page, pageParameters.PageSize),
                pageParameters.Page, pageParameters.PageSize, items.Count);
        }

        /// <summary>
        /// The result set already holds just one page, so its items are passed unsliced and
        /// TotalCount comes from the result.
        /// </summary>
        public static CollectionResponse<T> ToCollectionResponse<T>(this ResultSet<T> result,
            IPageParameters pageParameters = null)
        {
            if (pageParameters == null)
            {
                return new CollectionResponse<T>(result.Items);
            }

            return new PagedCollectionResponse<T>(result.Items, pageParameters.Page, pageParameters.PageSize,
                result.TotalCount);
        }

        /// <summary>
        /// A null offsetParameters falls back to the plain response, in the same way as the page
        /// overloads.
        /// </summary>
        public static CollectionResponse<T> ToCollectionResponse<T>(this ResultSet<T> result,
            IOffsetParameters offsetParameters)
        {
            if (offsetParameters == null)
            {
                return new CollectionResponse<T>(result.Items);
            }

            return new OffsetCollectionResponse<T>(result.Items, offsetParameters.StartIndex, offsetParameters.Count,
                result.TotalCount);
        }

        /// <summary>
        /// Page is 1-based: page 3 with pageSize 10 skips 20 items and takes items 21 to 30, and a
        /// page past the end yields an empty list.
        /// </summary>
        internal static IList<T> GetItemsOnPage<T>(this IList<T> items, int page, int pageSize)
        {
            return items.Skip((page - 1) * pageSize).Take(pageSize).ToList();
        }
    }
}
