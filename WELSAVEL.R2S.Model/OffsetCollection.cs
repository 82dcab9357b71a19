/*
 * Wraps one slice of a larger result set as a List<T>, together with where the slice starts, the
 * item count it was given and the overall total. The extension builds one from an
 * OffsetCollectionResponse. Transform maps each item and carries the offset values over unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model
{
    public class OffsetCollection<T> : List<T>
    {
        public OffsetCollection(IList<T> items, int startIndex, int itemCount, int totalItemCount) : base (items)
        {
            StartIndex = startIndex;
            ItemCount = itemCount;
            TotalItemCount = totalItemCount;

            // base(items) has already copied the items when this check runs. For example, 12 items
            // with a total of 10 throws. ItemCount is stored as passed and is never compared with
            // the actual count.
            if (items.Count > (TotalItemCount))
            {
                throw new InvalidOperationException(
                    "Total item count cannot be lower than local item count in the collection.");
            }

        }

        public int StartIndex { get; private set; }

        public int Offset => StartIndex;

        public int ItemCount { get; private set; }

        public int TotalItemCount { get; private set; }

        public OffsetCollection<TResult> Transform<TResult>(Func<T, TResult> func)
        {
            var val = new OffsetCollection<TResult>(this.Select(func).ToList(), StartIndex, ItemCount, TotalItemCount);
            return val;
        }
    }

    public static class OffsetCollectionExtensions
    {
        /// <summary>
        /// A null Items on the response makes the List&lt;T&gt; constructor throw
        /// ArgumentNullException before the total check is reached.
        /// </summary>
        public static OffsetCollection<T> ToOffsetCollection<T>(this OffsetCollectionResponse<T> response)
        {
            var collection =
                new OffsetCollection<T>(response.Items, response.StartIndex, response.ItemCount,
                    response.TotalItemCount);

            return collection;
        }
    }
}
