/*
 * Request parameters for an offset window over annotations, together with annotation type names
 * and a search term to narrow them. Implementing IOffsetParameters lets StartIndex and Count be
 * passed to ToCollectionResponse, which builds an OffsetCollectionResponse from them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class AnnotationFilterParameters :
        IOffsetParameters
    {
        private IList<string> annotationTypes;
        private int startIndex;
        private int count;
        private string searchTerm;

        [DataMember]
        public IList<string> AnnotationTypes
        {
            get { return annotationTypes; }
            set { annotationTypes = value; }
        }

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
    }
}
