/*
 * Holds the viewer's point cloud display settings with their starting values, and exposes a change
 * event. The setters only store values, and none of them raises OnPointCloudViewerSettingsChanged.
 * Handlers are kept in a private delegate that the custom add and remove accessors maintain.
 */
using System;
using System.Text.Json.Serialization;

namespace WELSAVEL.R2S.Model
{
    public partial class PointCloudViewerSettings
    {
        private EventHandler<EventArgs> _onPointCloudViewerSettingsChanged;
        private double pointCloudSize = 1;
        private double pointCloudLimit = 5_000_000;
        private double minNodeSize = 30;
        private PointSizeType pointSizeType= PointSizeType.Adaptive;
        private PointShape pointShape = PointShape.Parabolic;
        private double brightness = 0.05d;
        private double flySpeed = 10;

        public event EventHandler<EventArgs> OnPointCloudViewerSettingsChanged
        {
            // Adding and removing take a lock on the instance. This stops concurrent subscribe and
            // unsubscribe calls from losing a handler while the delegate is being recombined.
            add
            {
                lock (this)
                {
                    _onPointCloudViewerSettingsChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _onPointCloudViewerSettingsChanged -= value;
                }
            }
        }

        public double PointCloudSize
        {
            get => pointCloudSize;
            set => pointCloudSize = value;
        }
        public double PointCloudLimit
        {
            get => pointCloudLimit;
            set => pointCloudLimit = value;
        }

        public double Brightness
        {
            get => brightness;
            set => brightness = value;
        }

        public double MinNodeSize
        {
            get => minNodeSize;
            set => minNodeSize = value;
        }

        public PointSizeType PointSizeType
        {
            get => pointSizeType;
            set => pointSizeType = value;
        }
        public PointShape PointShape
        {
            get => pointShape;
            set => pointShape = value;
        }

        /// <summary>
        /// JsonIgnore keeps FlySpeed out of System.Text.Json output and input. A deserialized
        /// instance therefore keeps its starting value of 10 rather than a saved speed.
        /// </summary>
        [JsonIgnore]
        public double FlySpeed
        {
            get => flySpeed;
            set => flySpeed = value;
        }
    }
}
