namespace WELSAVEL.R2S.Model;

public partial class Hotspot
{
    /// <summary>
    /// Where the viewer draws the hotspot, worked out from <see cref="XOrPan"/> and <see cref="YOrTilt"/>.
    /// </summary>
    public WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; set; }
}
