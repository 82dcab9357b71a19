using WELSAVEL.R2S.Core.DataTransfer;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public abstract partial class TiledImageDrawable
    {
        /// <summary>
        /// Turns the image about the vertical (Z) axis.
        /// </summary>
        public async Task SetYaw(double yaw)
        {
            // Replaces the whole rotation, so the X turn from RotateToPov is reset to zero.
            await Container.SetRotation(0, 0, yaw, "ZXY");
        }

        public void SetPosition(Vector3D position)
        {
            Container.SetPosition(position);
        }
    }
}
