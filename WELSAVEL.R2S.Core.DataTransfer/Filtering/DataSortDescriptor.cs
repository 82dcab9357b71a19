/*
 * Describes sorting on one member in a given order, and PageSortFilterParameters carries a list of
 * these alongside paging and filters.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class DataSortDescriptor
    {
        private string member;
        private DataSortOrder sortOrder;

        [DataMember]
        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        [DataMember]
        public DataSortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }        
    }
}
