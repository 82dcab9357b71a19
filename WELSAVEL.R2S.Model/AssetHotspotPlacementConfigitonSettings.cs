using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// Defines the configuration for hotspot placement
/// </summary>
public partial class AssetHotspotPlacementConfig
{
    #region Variables
    /// <summary>
    /// This is readonly, so only the IProjectContext constructor sets it.
    /// </summary>
    private readonly IProjectContext context;
    #endregion // Variables

    #region Properties

    /// <summary>
    /// Gets hotspot placement raidus
    /// </summary>
    public double? HotspotRadius { get; set; }

    /// <summary>
    /// Gets hotspot placement top height
    /// </summary>
    public double? HotspotHeightTop { get; set; }

    /// <summary>
    /// Gets the hotspot placement bottom height, the lower counterpart of HotspotHeightTop.
    /// </summary>
    public double? HotspotHeightBottom { get; set; }

    #endregion // Properties
}
