/*
 * Holds a camera heading in degrees, which the setter normalizes into the range 0 to below 360,
 * and sorts it into one of four 90-degree compass sectors centered on 0, 90, 180 and 270. Each
 * sector includes its upper boundary, so for a normalized heading exactly one of the four flags is
 * true.
 */
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging
{
    public class CameraOrientation
    {
        private double cameraOrientationDegrees;

        public CameraOrientation(double cameraOrientationDegrees)
        {
            // Assigns through the property so the stored value is normalized from the start.
            CameraOrientationDegrees = cameraOrientationDegrees;
        }

        public virtual double CameraOrientationDegrees
        {
            get
            {
                return this.cameraOrientationDegrees;
            }
            set
            {
                this.cameraOrientationDegrees = value;

                // Only one step of 360 is applied, so inputs from -360 up to below 720 end in
                // range; for example -30 becomes 330 and 400 becomes 40.
                if (this.cameraOrientationDegrees < 0.0)
                {
                    this.cameraOrientationDegrees += (double)360;
                }
                if (this.cameraOrientationDegrees >= (double)360)
                {
                    this.cameraOrientationDegrees -= (double)360;
                }
            }
        }

        public bool HasNorthernlyOrientation
        {
            get
            {
                bool flag = this.cameraOrientationDegrees > 315.0 && this.cameraOrientationDegrees <= 360.0;
                if (flag)
                {
                    return true;
                }
                return this.cameraOrientationDegrees >= 0.0 && this.cameraOrientationDegrees <= 45.0;
            }
        }

        public bool HasEasterlyOrientation
        {
            get
            {
                return this.cameraOrientationDegrees <= 135.0 && this.cameraOrientationDegrees > 45.0;
            }
        }

        public bool HasSouthernlyOrientation
        {
            get
            {
                return this.cameraOrientationDegrees <= 225.0 && this.cameraOrientationDegrees > 135.0;
            }
        }

        public bool HasWesternlyOrientation
        {
            get
            {
                return this.cameraOrientationDegrees <= 315.0 && this.cameraOrientationDegrees > 225.0;
            }
        }
    }
}
