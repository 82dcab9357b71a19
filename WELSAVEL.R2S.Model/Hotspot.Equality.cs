namespace WELSAVEL.R2S.Model;

public partial class Hotspot
{
    /// <summary>
    /// Two hotspots are equal when they have the same <see cref="HotspotId"/>; a hotspot not yet saved only equals itself.
    /// </summary>
    public bool Equals(Hotspot? other)
    {
        return other is not null && (ReferenceEquals(this, other) || (HotspotId is not null && HotspotId == other.HotspotId));
    }

    public override bool Equals(object? obj) => Equals(obj as Hotspot);

    /// <summary>
    /// An unsaved hotspot hashes by reference, matching Equals. Assigning HotspotId later changes
    /// the hash, so don't assign it while the hotspot is in a hash set.
    /// </summary>
    public override int GetHashCode() => HotspotId?.GetHashCode() ?? base.GetHashCode();
}
