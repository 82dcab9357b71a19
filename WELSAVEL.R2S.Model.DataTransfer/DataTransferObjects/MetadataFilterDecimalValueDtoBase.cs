/*
 * Carries a decimal metadata filter value; because it is not nullable, an unset value arrives as
 * zero.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract(Namespace = "")]
public class MetadataFilterDecimalValueDtoBase : MetadataFilterValueDtoBase
{
    [DataMember]
    public decimal Value { get; set; }
}
