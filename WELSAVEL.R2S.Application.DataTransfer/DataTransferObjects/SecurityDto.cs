using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class SecurityDto
{
    [DataMember(EmitDefaultValue = false)]
    public SecurityId? SecurityId { get; set; }

    /// <summary>
    /// Gets or sets the e-mail address domains new users may be invited from, separated by ';'.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string AllowedDomains { get; set; }

    /// <summary>
    /// Gets or sets the role given to users who join without an invitation; none when null.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public RoleId? DefaultRoleId { get; set; }

    public string AllowedDomain => AllowedDomains;
}
