namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules {
  public partial class HotspotManager {
    /// <summary>
    /// The older name of <see cref="Clear2DHotspots"/>.
    /// </summary>
    public Task Unload2DHotspots() => Clear2DHotspots();

    /// <summary>
    /// The older name of <see cref="Clear"/>.
    /// </summary>
    public Task UnloadAllHotspots() => Clear();
  }
}
