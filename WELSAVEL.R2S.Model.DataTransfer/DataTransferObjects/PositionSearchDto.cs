/*
 * Search result for an asset position; a null id, name or position is omitted when serialized.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class PositionSearchDto
{
    [DataMember(EmitDefaultValue = false)]
    public AssetId? AssetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string DisplayName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Vector3Dto? Position { get; set; }
    
    [IgnoreDataMember]
    public AssetType AssetType { get; set; }
    
    /// <summary>
    /// Serializes AssetType as its name under the key AssetType; on read, any string Enum.TryParse
    /// rejects, null included, sets default(AssetType).
    /// </summary>
    [DataMember(Name = "AssetType")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string AssetTypeString { get => AssetType.ToString(); set => AssetType = Enum.TryParse(value, out AssetType parsed) ? parsed : default; }
}
