/*
 * Supplies a metadata filter operand that is a list of TagDatasetMetadataSchemaListOptionId
 * values, so one condition can refer to several list options at once.
 */
using Codify.Common.Validation;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract(Namespace = "")]
    public class MetadataFilterStringListValueDtoBase : MetadataFilterValueDtoBase
    {
        [DataMember]
        public List<TagDatasetMetadataSchemaListOptionId> Value { get; set; }
    }
}
