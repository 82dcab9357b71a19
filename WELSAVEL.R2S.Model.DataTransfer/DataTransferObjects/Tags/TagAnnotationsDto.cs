using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;

/// <summary>
/// The annotations of a tag, as carried by <see cref="TagDto.Annotations"/>.
/// </summary>
[DataContract]
public class TagAnnotationsDto
{
}
