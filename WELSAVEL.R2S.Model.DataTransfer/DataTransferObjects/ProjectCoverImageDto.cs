/*
 * Carries a project's cover image as raw bytes with its file extension, keyed by project id and
 * URL slug; null members are left out when serialized.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectCoverImageDto
{
	[DataMember(EmitDefaultValue = false)]
	public ProjectId ProjectId { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public UrlSlug UrlSlug { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public byte[] Data { get; set; }

	[DataMember(EmitDefaultValue = false)]
	public string FileExtension { get; set; }
}
