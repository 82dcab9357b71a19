using System;

using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// View for a given image asset.
    /// </summary>
    public class AssetView
    {
        /// <summary>
        /// 'Id'
        /// </summary>
        public AssetViewId AssetViewId { get; set; }

        /// <summary>
        /// 'Resource Id'
        /// </summary>
        public Guid ResourceId { get; set; }

        /// <summary>
        /// 'Default Angle Radians'
        /// </summary>
        public float? DefaultAngleRadians { get; set; }

        /// <summary>
        /// 'Reference Angle Radians'
        /// </summary>
        public virtual double? ReferenceAngleRadians { get; set; }

        /// <summary>
        /// 'Default Fov Radians'
        /// </summary>
        public float? DefaultFovRadians { get; set; }

        /// <summary>
        /// 'Default Tilt Radians'
        /// </summary>
        public float? DefaultTiltRadians { get; set; }

        /// <summary>
        /// 'Default Zoom Percent'
        /// </summary>
        public float? DefaultZoomPercent { get; set; }

        /// <summary>
        /// 'Default Position X'
        /// </summary>
        public double? DefaultPositionX { get; set; }

        /// <summary>
        /// 'Default Position Y'
        /// </summary>
        public double? DefaultPositionY { get; set; }
    }
}
