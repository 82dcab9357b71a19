/*
 * The KnownType attributes let data contract serialization carry any of the three derived
 * descriptors where only the base type is declared.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [DataContract]
    [KnownType(typeof(DataFilterDescriptor))]
    [KnownType(typeof(CompositeDataFilterDescriptor))]
    [KnownType(typeof(TagMetadataFilterDescriptor))]
    public abstract class DataFilterDescriptorBase
    {
    }
}
