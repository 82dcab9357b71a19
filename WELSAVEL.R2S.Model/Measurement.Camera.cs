using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model
{
    public partial class Measurement
    {
        /// <summary>
        /// Where the camera was when the measurement was made; the view to return to.
        /// </summary>
        public Vector3D? CameraPosition { get; set; }
    }
}
