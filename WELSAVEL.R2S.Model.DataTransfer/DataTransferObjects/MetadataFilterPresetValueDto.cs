/*
 * Describes one saved metadata filter condition: the metadata name and type, a comparison
 * operator, optional date-time properties and up to two operands.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract(Namespace ="")]
    public class MetadataFilterPresetValueDto : DataTransferObjectBase
    {
        [DataMember(EmitDefaultValue = false)] public string Name { get; set; }
        [DataMember(EmitDefaultValue = false)] public MetadataType MetadataType { get; set; }
        [DataMember(EmitDefaultValue = false)] public DataFilterOperator Operator { get; set; }
        [DataMember(EmitDefaultValue = false)] public DateTimeMetadataFilterPropertiesDto DateTimeMetadataFilterProperties { get; set; }
        /// <summary>
        /// Value and Value2 are typed as the base class, so either can hold a derived operand such
        /// as MetadataFilterIntValueDtoBase or MetadataFilterStringListValueDtoBase. A null operand
        /// is omitted on write.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public MetadataFilterValueDtoBase Value { get; set; }
        [DataMember(EmitDefaultValue = false)] public MetadataFilterValueDtoBase Value2 { get; set; }
    }
}
