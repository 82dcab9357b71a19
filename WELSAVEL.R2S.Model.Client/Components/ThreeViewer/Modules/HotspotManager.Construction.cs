/*
 * Passes the given spherical hotspot engine to both a private field and the ViewerHotspotEngine
 * property.
 */
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules {
  public partial class HotspotManager {
    public HotspotManager(ISphericalViewerHotspotEngine viewerHotspotEngine) {
      this.viewerHotspotEngine = viewerHotspotEngine;
      ViewerHotspotEngine = viewerHotspotEngine;
    }
  }
}
