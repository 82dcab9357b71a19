/*
 * Summarizes a project for overview listings: ids, title, legacy flag, group, last modification
 * and URL slug.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectOverviewDto
{
	[DataMember(EmitDefaultValue = false)]
	public ProjectId ProjectId { get; set; }

	/// <summary>
	/// With EmitDefaultValue false, value-type members at their default, such as Guid.Empty here or
	/// false for IsLegacyProject, are left out of the output.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public Guid ResourceId { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public string Title { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public bool IsLegacyProject { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public ProjectGroupType ProjectGroup { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public DateTime DateModified { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public string ModifiedByUser { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public AssetId? DefaultAssetId { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public UrlSlug UrlSlug { get; set; }
}
