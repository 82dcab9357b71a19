/*
 * Wraps a list of items as a data-contract response, and the known-type method lets the serializer
 * accept the paged and offset subclasses where this base type is declared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    [KnownType("GetKnownType")]
    public class CollectionResponse<T> 
    {        
        public CollectionResponse()
        {
        }

        public CollectionResponse(IList<T> items)
        {
            // Rejects a null list, so a response built this way never has null Items.
            Items = items ?? throw new ArgumentNullException("items");
        }
       
        [DataMember]
        public IList<T> Items { get; private set; }

        private static Type[] GetKnownType()
        {
            return new[] { typeof(PagedCollectionResponse<T>), typeof(OffsetCollectionResponse<T>) };
        }
    }
}
