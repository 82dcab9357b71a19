using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// A 360° image asset, taken from a position.
    /// </summary>
    public class SphericalImageAsset : Asset
    {
        public SphericalImageAsset(IProjectContext projectContext)
            : base(projectContext)
        {
            // Setting the type at construction makes IsSpherical and IsImageAsset start out true.
            AssetType = AssetType.Spherical;
        }
    }
}
