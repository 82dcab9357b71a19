/*
 * Request parameters for an offset window over tags: the tag datasets, a search term, metadata
 * conditions and an optional position flag. It implements IOffsetParameters, so StartIndex and
 * Count can be passed to ToCollectionResponse to produce an OffsetCollectionResponse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class TagFilterParameters :
        IOffsetParameters
    {
        private IList<TagDatasetId> tagDatasetIds;
        private int startIndex;
        private int count;
        private string searchTerm;
        private IList<TagMetadataFilterDescriptor> tagMetadataFilterDescriptors;
        private bool? withPosition;

        [DataMember]
        public IList<TagDatasetId> TagDatasetIds
        {
            get { return tagDatasetIds; }
            set { tagDatasetIds = value; }
        }

        /// <summary>
        /// Projects the strongly typed dataset ids to raw ints and builds a new list on every read.
        /// Select throws ArgumentNullException when TagDatasetIds is null. It has no DataMember
        /// attribute, so it is not part of the contract.
        /// </summary>
        public IList<int> TagDatasetIdInts => tagDatasetIds.Select(x => x.Value).ToList();

        [DataMember]
        public int StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }

        [DataMember]
        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        [DataMember]
        public string SearchTerm
        {
            get { return searchTerm; }
            set { searchTerm = value; }
        }

        [DataMember]
        public IList<TagMetadataFilterDescriptor> TagMetadataFilterDescriptors
        {
            get { return tagMetadataFilterDescriptors; }
            set { tagMetadataFilterDescriptors = value; }
        }

        /// <summary>
        /// Nullable, so three states are possible, and null is emitted explicitly because
        /// EmitDefaultValue stays at its default.
        /// </summary>
        [DataMember]
        public bool? WithPosition
        {
            get { return withPosition; }
            set { withPosition = value; }
        }
    }
}
