/*
 * Collection response describing one window of a larger result by start index, item count and
 * total count. The parameterless constructor leaves all three at zero; the JSON constructor sets
 * them and checks the items passed to the base against the total.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class OffsetCollectionResponse<T> : CollectionResponse<T>
    {
        public OffsetCollectionResponse() {
        }

        [JsonConstructor]
        public OffsetCollectionResponse(IList<T> items, int startIndex, int itemCount, int totalItemCount) : base(items)
        {
            StartIndex = startIndex;
            ItemCount = itemCount;
            TotalItemCount = totalItemCount;

            // Rejects a window holding more items than the whole result claims, e.g. 12 items with
            // TotalItemCount 10 throws; ItemCount itself is not checked against Items.
            if (Items.Count > TotalItemCount) {
                throw new InvalidOperationException("Total item itemCount cannot be lower than local item itemCount in the collection.");
            }
        }

        [DataMember]
        public int StartIndex { get; private set; }
        [DataMember]
        public int ItemCount { get;  private set; }
        [DataMember]
        public int TotalItemCount { get; private set; }
    }
}
