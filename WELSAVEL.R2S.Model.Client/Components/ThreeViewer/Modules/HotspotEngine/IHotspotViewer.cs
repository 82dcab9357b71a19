namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

/// <summary>
/// Implemented by viewers that provide a hotspot engine.
/// </summary>
interface IHotspotViewer
{
    /// <summary>
    /// Engine that takes care of searching tier1 and tier2 and returing filtered results
    /// </summary>
    public ViewerHotspotEngine ViewerHotspotEngine { get; }
}
