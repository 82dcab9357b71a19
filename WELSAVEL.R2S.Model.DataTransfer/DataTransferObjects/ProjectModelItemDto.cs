using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// Members here use default emission, unlike the edit and overview DTOs, so nulls and zero values
/// are always written.
/// </summary>
[DataContract]
public class ProjectModelItemDto
{
	/// <summary>
	/// Null is written as nil rather than as a default id.
	/// </summary>
	[DataMember]
	public AssetId? DefaultAssetId { get; set; }

	[DataMember]
	public ProjectId ProjectId { get; set; }

	[DataMember]
	public Guid ResourceId { get; set; }

	/// <summary>
	/// Url slug for the project. If null, the ProjectId should be used for links instead.	
	/// </summary>
	[DataMember]
	public UrlSlug UrlSlug { get; set; }
	
	[DataMember]
	public string Title { get; set; }

	/// <summary>
	/// Is the project a legacy project.
	/// </summary>
	[DataMember]
	public bool IsLegacyProject { get; set; }

	/// <summary>
	/// The disk space allocated to the archiving of a project in MB.
	/// </summary>
	[DataMember]
	public float? ArchiveVolumeSize { get; set; }

	/// <summary>
	/// True if archiving is enabled.
	/// </summary>
	[DataMember]
	public bool IsArchivingEnabled { get; set; }

	[DataMember]
	public DisplayMeasurementUnit DefaultDisplayMeasurementUnit { get; set; }

	[DataMember]
	public ProjectGroupType ProjectGroup { get; set; }

	/// <summary>
	/// Sent even when 0, unlike in ProjectEditBasicInfoDto.
	/// </summary>
	[DataMember]
	public float DefaultHotspotRange { get; set; }
}
