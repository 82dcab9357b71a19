/*
 * AND and OR joins between filters, serialised in upper case.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public enum FilterLogicalOperator
    {
        [EnumMember(Value = "AND")]
        And,

        [EnumMember(Value = "OR")]
        Or
    }
}
