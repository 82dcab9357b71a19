/*
 * A single filter condition that compares a named member against a value using an operator.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    public class DataFilterDescriptor :
        DataFilterDescriptorBase
    {
        private string member;
        private DataFilterOperator filterOperator;
        private object value;

        [DataMember]
        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        [DataMember]
        public DataFilterOperator Operator
        {
            get { return filterOperator; }
            set { filterOperator = value; }
        }

        /// <summary>
        /// Typed as object, so the runtime type of the value must be one the data contract
        /// serializer can resolve, or serializing the descriptor fails.
        /// </summary>
        [DataMember]
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }        
    }
}
