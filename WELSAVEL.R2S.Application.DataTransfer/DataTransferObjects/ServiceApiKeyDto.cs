/*
 * Carries a service account key, returned by user saves and key regeneration.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class ServiceApiKeyDto
{
    [DataMember(EmitDefaultValue = false)]
    public string Key { get; set; }
}
