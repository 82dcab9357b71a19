/*
 * Carries one request to join a project group, as GetProjectGroupRequests returns them for a
 * group.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectGroupRequestDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectGroupRequestId? ProjectGroupRequestId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Justification { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsNewUser { get; set; }

    /// <summary>
    /// Gives the name alone when there is no address, else name N and address A give "N (A)"; it
    /// has no DataMember, so it is computed on each side and never serialized.
    /// </summary>
    public string DisplayName => string.IsNullOrEmpty(EmailAddress) ? Name : $"{Name} ({EmailAddress})";
}
