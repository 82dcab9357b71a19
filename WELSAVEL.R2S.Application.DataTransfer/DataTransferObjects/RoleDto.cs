/*
 * Carries a role with its set of permissions.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

/// <summary>
/// KnownType lets the serializer accept a HashSet&lt;Permission&gt; behind the ISet interface of
/// Permissions.
/// </summary>
[DataContract]
[KnownType(typeof(HashSet<Permission>))]
public class RoleDto
{
    [DataMember(EmitDefaultValue = false)]
    public RoleId? RoleId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsEnabled { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ISet<Permission> Permissions { get; set; }

    /// <summary>
    /// Id and Active repeat RoleId and IsEnabled under other names; neither is serialized.
    /// </summary>
    public RoleId? Id => RoleId;

    public bool Active => IsEnabled;
}
