/*
 * Minimal tag reference, holding only id and name; TagDto uses it for parent and grandparent.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagNameDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagId? TagId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }
}
