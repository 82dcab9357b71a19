/*
 * Carries an opaque byte payload linked to a project, a plugin and a model item, plus a row
 * version, as a data contract.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ExtensionPropertyDto
{
    /// <summary>
    /// EmitDefaultValue = false leaves a member out of the output when it holds its default, so
    /// null values, empty Guids and a zero ProjectId are not written.
    /// </summary>
    [DataMember(EmitDefaultValue = false)] public int? ExtensionPropertyId { get; set; }
    [DataMember(EmitDefaultValue = false)] public Guid ResourceId { get; set; }
    [DataMember(EmitDefaultValue = false)] public int ProjectId { get; set; }
    [DataMember(EmitDefaultValue = false)] public Guid PluginId { get; set; }
    [DataMember(EmitDefaultValue = false)] public Guid ModelItemId { get; set; }
    [DataMember(EmitDefaultValue = false)] public byte[] Value { get; set; }

    [DataMember(EmitDefaultValue = false)] public byte[] RowVersion { get; set; }
}
