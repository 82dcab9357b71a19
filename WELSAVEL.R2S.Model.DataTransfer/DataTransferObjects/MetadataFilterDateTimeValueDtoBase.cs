/*
 * Carries a nullable date-time metadata filter value, so a filter can leave its date unset.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract(Namespace = "")]
public class MetadataFilterDateTimeValueDtoBase : MetadataFilterValueDtoBase
{
    [DataMember]
    public DateTime? Value { get; set; }
}
