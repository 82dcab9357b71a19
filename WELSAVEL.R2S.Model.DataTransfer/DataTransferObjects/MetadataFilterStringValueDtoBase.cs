/*
 * Carries a metadata filter value as a list of strings; the list may be null when nothing was set.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract(Namespace = "")]
public class MetadataFilterStringValueDtoBase : MetadataFilterValueDtoBase
{
    [DataMember]
    public List<string> Value { get; set; }
}
