/*
 * Each read of Point creates a new vector from X, Y and Z.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model
{
    public partial class MeasurementPoint
    {
        public Vector3D Point => new(X, Y, Z);
    }
}
