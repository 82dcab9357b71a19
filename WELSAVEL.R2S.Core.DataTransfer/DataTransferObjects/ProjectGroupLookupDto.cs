/*
 * Record for a project group lookup entry; default values of its three properties are left out
 * when serialised.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

[DataContract]
public record ProjectGroupLookupDto(
    [property: DataMember(EmitDefaultValue = false)] ProjectGroupId ProjectGroupId,
    [property: DataMember(EmitDefaultValue = false)] string Name,
    [property: DataMember(EmitDefaultValue = false)] bool IsEnabled)
{
    /// <summary>
    /// Raw int behind ProjectGroupId, always present.
    /// </summary>
    public int ProjectGroupIdInt => ProjectGroupId.Value;
}
