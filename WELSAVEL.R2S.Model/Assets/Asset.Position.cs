using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Assets
{
    public partial class Asset
    {
        /// <summary> The position of the asset in world coordinates, when it has one. </summary>
        public Vector3D? Position { get; set; }
    }
}
