/*
 * Abstract base of metadata filter values; the KnownType attributes let the data-contract
 * serialiser handle each listed subclass wherever this base type is declared.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract(Namespace = "")]
[KnownType(typeof(MetadataFilterBoolValueDtoBase))]
[KnownType(typeof(MetadataFilterDateTimeValueDtoBase))]
[KnownType(typeof(MetadataFilterDecimalValueDtoBase))]
[KnownType(typeof(MetadataFilterIntValueDtoBase))]
[KnownType(typeof(MetadataFilterStringValueDtoBase))]
[KnownType(typeof(MetadataFilterStringListValueDtoBase))]
public abstract class MetadataFilterValueDtoBase
{
}
