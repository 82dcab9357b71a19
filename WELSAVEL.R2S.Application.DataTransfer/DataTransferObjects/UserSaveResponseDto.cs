using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserSaveResponseDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserDto User { get; set; }

    /// <summary>
    /// Gets or sets the key generated for a new service account, shown to the user once.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public ServiceApiKeyDto ServiceApiKey { get; set; }
}
