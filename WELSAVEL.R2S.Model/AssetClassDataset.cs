using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// Describes one asset class by id, type and name. AssetClassId may be null, as for a new asset
/// class, so check it before use.
/// </summary>
public class AssetClassDataset
{
    private readonly IProjectContext projectContext;

    /// <summary>
    /// Gets or sets the Id of the Asset Class for this dataset. This is likely not to be set when
    /// adding a new Asset Class to the dataset as it is generated.
    /// </summary>
    public AssetClassId? AssetClassId { get; set; }

    /// <summary>
    /// The Asset Class type, whether a Point cloud or Image.
    /// </summary>
    public AssetType AssetType { get; set; }

    /// <summary>
    /// The name of the asset class.
    /// </summary>
    public string Name { get; set; }
}
