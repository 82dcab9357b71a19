public enum HotspotMarkerType
{
    Hotspot,
    Tag,
    Asset,
    Group,
    Tag2D,
}
