using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;

/// <summary>
/// A column of the project group requests grid, named after its member of ProjectGroupRequestGridRowDto.
/// </summary>
[DataContract]
public readonly record struct ProjectGroupRequestColumn([property: DataMember] string Member)
{
    public static explicit operator ProjectGroupRequestColumn(string member) => new(member);
}
