/*
 * Collection response for one page of a larger result, recording page number, page size and total
 * item count; the properties have private setters and are filled by the JSON constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class PagedCollectionResponse<T> : CollectionResponse<T>
    {
        public PagedCollectionResponse() {
        }

        [JsonConstructor]
        public PagedCollectionResponse(IList<T> items, int page, int pageSize, int totalItemCount) : base(items)
        {
            Page = page;
            PageSize = pageSize;
            TotalItemCount = totalItemCount;
            // Throws when the page holds more items than the total, e.g. 30 items against a total
            // of 25; Page and PageSize are stored without any check.
            if (Items.Count > TotalItemCount) {
                throw new InvalidOperationException("Total item count cannot be lower than local item count in the collection.");
            }
        }
        [DataMember]
        public int Page { get; private set; }
        [DataMember]
        public int PageSize { get; private set; }
        [DataMember]
        public int TotalItemCount { get; private set; }
    }
}
