using System.ComponentModel;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// For creating assets
/// </summary>
public class CreateAssetDto
{
    /// <summary>
    /// The identifier for the asset file details. It needs to reference
    /// an already uploaded document.
    /// </summary>
    public Guid AssetFileId { get; set; }
    
    /// <summary>
    /// The identifier of the asset class this asset belongs to.
    /// </summary>
    public Guid AssetClassId { get; set; }

    /// <summary>
    /// Related name to the asset
    /// </summary>
    public string? Name { get; set; }
    
    /// <summary>
    /// Description of the asset
    /// </summary>
    public string? Description { get; set; }
    
    /// <summary>
    /// The original file name that will be stored as an attribute of the asset.
    /// </summary>
    public string? OriginalFileName { get; set; }
    
    /// <summary>
    /// What type of asset is this? This is used to determine how to handle the asset
    /// when it is attached to a location.
    /// </summary>
    public AssetType AssetType { get; set; }
}
