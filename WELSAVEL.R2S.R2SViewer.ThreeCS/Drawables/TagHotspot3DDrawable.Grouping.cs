namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
  public partial class TagHotspot3DDrawable
  {
    /// <summary>
    /// The largest size (in metres) a tag hotspot is drawn at.
    /// </summary>
    public const float MaxSize = 0.5f;

    /// <summary>
    /// How many of its largest sizes away tag hotspots are grouped (so groups start at 25 m, as asset hotspot groups do).
    /// </summary>
    public const float GroupZoomDistance = 50f;
  }
}
