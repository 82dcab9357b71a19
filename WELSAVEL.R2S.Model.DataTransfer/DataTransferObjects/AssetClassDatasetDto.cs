using System.Runtime.Serialization;
using JetBrains.Annotations;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

#nullable enable

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// Summary of an AssetClassDataset
/// </summary>
[DataContract]
public class AssetClassDatasetDto
{
    /// <summary>
    /// Internal Id
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    [UsedImplicitly]
    public AssetClassId AssetClassId { get; set; }

    /// <summary>
    /// Indicates the type of content for assets that are grouped into this dataset.
    /// </summary>
    [UsedImplicitly]
    [DataMember(EmitDefaultValue = false)]
    public AssetType AssetType { get; set; }

    /// <summary>
    /// Summary / display name of the content
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }
}
