using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules {
  public partial class HotspotManager {
    /// <summary>
    /// The asset hotspots not to show: nearer than <see cref="MinimumHotspotRenderDistance"/> or farther than the radius.
    /// </summary>
    internal static List<Hotspot> GetCloseAndOutOfRangeHotspots(Vector3D position, double maxDistance, IEnumerable<Hotspot> hotspots) =>
      hotspots.Where(h => h.Position is { } p && !IsInRange(position, p, maxDistance)).ToList();

    /// <summary>
    /// The asset hotspots to show: in range, or placed by pan and tilt only.
    /// </summary>
    internal static List<Hotspot> FilterCloseAndOutOfRangeHotspots(Vector3D position, double maxDistance, IEnumerable<Hotspot> hotspots) =>
      hotspots.Where(h => h.Position is not { } p || IsInRange(position, p, maxDistance)).ToList();

    /// <summary>
    /// The tag hotspots too near the view to show.
    /// </summary>
    internal static List<TagHotspot> GetCloseTagHotspots(Vector3D position, IEnumerable<TagHotspot> hotspots) =>
      hotspots.Where(t => t.Position is { } p && Vector3D.Distance(position, p) < MinimumHotspotRenderDistance).ToList();

    /// <summary>
    /// Tag hotspots without a position are always kept. Others are kept at 0.3 or more from the
    /// view. Tags have no upper distance limit here.
    /// </summary>
    internal static List<TagHotspot> FilterCloseTagHotspots(Vector3D position, IEnumerable<TagHotspot> hotspots) =>
      hotspots.Where(t => t.Position is not { } p || Vector3D.Distance(position, p) >= MinimumHotspotRenderDistance).ToList();

    /// <summary>
    /// Both ends are inclusive. With maxDistance 10, distances of 0.3 and 10 pass, and 0.29 and
    /// 10.01 fail.
    /// </summary>
    private static bool IsInRange(Vector3D position, Vector3D hotspotPosition, double maxDistance) {
      var distance = Vector3D.Distance(position, hotspotPosition);
      return distance >= MinimumHotspotRenderDistance && distance <= maxDistance;
    }
  }
}
