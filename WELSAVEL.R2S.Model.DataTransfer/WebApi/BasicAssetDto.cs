/*
 * Asset list entry with an optional class, survey name and position.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicAssetDto
{
    public Guid AssetId { get; set; }
    public string? Name { get; set; }
    public Guid? AssetClassId { get; set; }
    public string? AssetClassName { get; set; }
    public string? SurveyName { get; set; }
    public Vector3DModel? Position { get; set; }

    /// <summary>
    /// Marked to serialize in string form under the name AssetType and hidden from IntelliSense,
    /// while the enum property below is marked to be ignored.
    /// </summary>
    [DataMember(Name = "AssetType")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string? AssetTypeString { get; set; }
    [IgnoreDataMember]
    public Constants.AssetType AssetType { get; set; }
}
