/*
 * Names a user for lookup lists.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserLookupDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FirstName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Gives the default UserId when UserId is null, instead of throwing.
    /// </summary>
    public UserId Id => UserId.GetValueOrDefault();

    /// <summary>
    /// Same rule as ProjectGroupRequestDto.DisplayName: the name alone, or the name followed by the
    /// address in parentheses.
    /// </summary>
    public string DisplayName => string.IsNullOrEmpty(EmailAddress) ? Name : $"{Name} ({EmailAddress})";
}
