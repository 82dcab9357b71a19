using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class AssetNavigationEventArgs
{
    public AssetNavigationEventArgs(Asset asset, string query, Hotspot? clickedHotspot)
    {
        this.asset = asset;
        this.query = query;
        this.clickedHotspot = clickedHotspot;
    }

    /// <summary>
    /// Where the camera goes in the point cloud: the asset's position, looking the way the asset faces.
    /// </summary>
    public AssetStartView StartView
    {
        get
        {
            // Falls back to the clicked hotspot's position, then to the origin.
            var position = asset.Position ?? clickedHotspot?.Position ?? Vector3D.Zero;
            var pan = asset.Pan ?? 0;
            // The focal point is one unit away in the horizontal plane. Pan is in radians: 0 looks
            // along +X and pi/2 along +Y.
            return new AssetStartView(position, new Vector3D(position.X + Math.Cos(pan), position.Y + Math.Sin(pan), position.Z));
        }
    }
}

public record AssetStartView(Vector3D Position, Vector3D FocalPosition);
