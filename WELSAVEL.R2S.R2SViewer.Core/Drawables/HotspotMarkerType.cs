/*
 * Names the kinds of marker the drawables tell apart, from plain hotspots to clusters.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public enum HotspotMarkerType
{
    Hotspot,
    Tag,
    Asset,
    Group,
    Tag2D,
    H2D,
    H3D,
    TagHotspot,
    LinkedTagHotspot,
    Pixel,
    Spatial,
    Attachment,
    Cluster,
}
