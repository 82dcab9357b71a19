#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable S1118 // Utility classes should not have public constructors
namespace WELSAVEL.R2S.Core.DataTransfer.Ids;

using StronglyTypedIds;

using System;

[Serializable]
[StronglyTypedId(Template.Int)]
public readonly partial struct RoleId : IId
{
}
