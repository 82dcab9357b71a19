/*
 * Carries an asset class across a data contract: its id, resource and project links, display name,
 * description, icon and row version. Every member sets EmitDefaultValue to false, so null or
 * default values are left out of the serialized output.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Codify.Common.Results;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetClassDto
{
    [DataMember(EmitDefaultValue = false)]
    public AssetClassId? AssetClassId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Guid? ResourceId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectId ProjectId { get; set; }

    /// <summary>
    /// Name is limited to 50 characters and may not be empty or whitespace only.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    [MaxLength(50)]
    [CannotBeEmptyOrWhiteSpace]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Icon { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public byte[] RowVersion { get; set; }
}
