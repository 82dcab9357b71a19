/*
 * A hotspot's two coordinates, each holding either X or pan, Y or tilt.
 */
namespace WELSAVEL.R2S.Model;

public interface IHotspot
{
    double? XOrPan { get; set; }
    double? YOrTilt { get; set; }
}
