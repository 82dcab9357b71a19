/*
 * Wraps the user that SaveUser receives; the reply is a UserSaveResponseDto.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserSaveWrapperDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserDto User { get; set; }
}
