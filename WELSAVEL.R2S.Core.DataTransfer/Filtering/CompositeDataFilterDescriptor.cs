/*
 * Groups child filter descriptors under one logical operator to combine their conditions.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class CompositeDataFilterDescriptor :
        DataFilterDescriptorBase
    {
        /// <summary>
        /// Typed as the base descriptor, so a composite can hold single conditions or other
        /// composites, forming a filter tree of any depth.
        /// </summary>
        private IList<DataFilterDescriptorBase> filterDescriptors;
        private FilterLogicalOperator logicalOperator;

        [DataMember]
        public IList<DataFilterDescriptorBase> FilterDescriptors
        {
            get { return filterDescriptors; }
            set { filterDescriptors = value; }
        }

        [DataMember]
        public FilterLogicalOperator LogicalOperator
        {
            get { return logicalOperator; }
            set { logicalOperator = value; }
        }        
    }
}
