/*
 * Wraps one page of a larger result set as a List<T>, together with the page number, page size and
 * overall total. ToPagedCollection builds one from a PagedCollectionResponse. Transform maps each
 * item while keeping the paging values.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model
{
    public class PagedCollection<T> : List<T>
    {

        public PagedCollection(IList<T> items, int page, int pageSize, int totalItemCount):base(items)
        {
            Page = page;
            PageSize = pageSize;
            TotalItemCount = totalItemCount;

            // Compares the copied Count with the total, so a page of 20 items with a total of 15
            // throws. Page and PageSize are not checked, so zero or negative values are kept.
            if (Count > (TotalItemCount))
            {
                throw new InvalidOperationException("Total item count cannot be lower than local item count in the collection.");
            }

        }

        public int Page { get; private set; }

        public int PageSize { get; private set; }

        public int TotalItemCount { get; private set; }

        public PagedCollection<TResult> Transform<TResult>(Func<T, TResult> func)
        {
            var val = new PagedCollection<TResult>(this.Select(func).ToList(), Page, PageSize, TotalItemCount);
            return val;
        }
    }

    public static class PagedCollectionExtensions
    {
        public static PagedCollection<T> ToPagedCollection<T>(this PagedCollectionResponse<T> response)
        {
            var collection = new PagedCollection<T>(response.Items, response.Page, response.PageSize, response.TotalItemCount);
            return collection;
        }
    }
}
