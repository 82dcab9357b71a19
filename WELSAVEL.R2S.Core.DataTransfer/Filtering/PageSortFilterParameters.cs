/*
 * Request parameters that combine page-based paging with sort and filter descriptors. As an
 * IPageParameters it feeds ToCollectionResponse, where Page is 1-based: Page 2 with PageSize 25
 * skips 25 items and takes the next 25.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class PageSortFilterParameters :
        IPageParameters
    {
        private int pageSize;
        private int page;
        private IList<DataSortDescriptor> sortDescriptors;
        private IList<DataFilterDescriptorBase> filterDescriptors;

        [DataMember]
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
        
        [DataMember]
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        [DataMember]
        public IList<DataSortDescriptor> SortDescriptors
        {
            get { return sortDescriptors; }
            set { sortDescriptors = value; }
        }

        /// <summary>
        /// Typed as the base descriptor, so single conditions and composites can be mixed in one
        /// list.
        /// </summary>
        [DataMember]
        public IList<DataFilterDescriptorBase> FilterDescriptors
        {
            get { return filterDescriptors; }
            set { filterDescriptors = value; }
        }
    }
}
