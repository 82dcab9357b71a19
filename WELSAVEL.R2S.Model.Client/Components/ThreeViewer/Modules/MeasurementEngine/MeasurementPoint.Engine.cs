using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class MeasurementPoint
    {
        /// <summary>
        /// The id of the stored point measurement, the <see cref="Id"/> it was made with.
        /// </summary>
        public MeasurementId? MeasurementId => Id is MeasurementId measurementId ? measurementId : null;

        /// <summary>
        /// Whether the point is named as a sub-drive.
        /// </summary>
        public bool IsSubDriveName { get; set; }

        /// <summary>
        /// Whether the point is named as a figure.
        /// </summary>
        public bool IsFigureName { get; set; }

        /// <summary>
        /// The number of the figure or sub-drive the point names.
        /// </summary>
        public int? FigureIndex { get; set; }

        /// <summary>
        /// The user who made the point.
        /// </summary>
        public string? CreatedByUser { get; set; }
    }
}
