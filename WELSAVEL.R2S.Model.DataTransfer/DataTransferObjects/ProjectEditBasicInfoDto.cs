/*
 * Holds the editable basic fields of a project, with validation attributes marking required
 * selections and length limits. Members equal to their default are omitted when serialized.
 */
using System;
using System.Runtime.Serialization;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectEditBasicInfoDto
{
	[DataMember(EmitDefaultValue = false)]
	public ProjectId? ProjectId { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public Guid? ResourceId { get; set; }

	[DataMember(EmitDefaultValue = false)]
	[CannotBeEmptyOrWhiteSpace]
	[MaxLength(50)]
	public string Title { get; set; }

	[DataMember(EmitDefaultValue = false)]
	[MaxLength(50)]
	public string Region { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public DateTime? DeliveryDate { get; set; }

	[DataMember(EmitDefaultValue = false)]
	[MaxLength(100)]
	public UrlSlug UrlSlug { get; set; }

	/// <summary>
	/// Because defaults are omitted, false is never written; a reader that gets no value also ends
	/// with false, so the meaning holds.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public bool IsLegacyProject { get; set; }

	/// <summary>
	/// The disk space allocated to the archiving of a project in MB.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	[MustBeSelected]
	public float? ArchiveVolumeSize { get; set; }

	[DataMember(EmitDefaultValue = false)]
	[MustBeSelected]
	public DisplayMeasurementUnit DefaultDisplayMeasurementUnit { get; set; }

	/// <summary>
	/// Non-nullable, so 0 is both omitted on write and the value a reader gets when the member is
	/// absent.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	[MustBeSelected]
	public float DefaultHotspotRange { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public byte[] RowVersion { get; set; }
}
