/*
 * Reads, saves, creates and deletes measurements, either those of one asset or those within a
 * radius of a world position.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

public interface IMeasurementSource
{
    Task<IEnumerable<Measurement>> GetMeasurementsForAsset(Asset asset);
    Task<Measurement> GetMeasurement(MeasurementId measurementId);
    Task<Measurement> SaveMeasurement(Measurement measurement);
    Task CreateMeasurement(Measurement measurement);
    Task DeleteMeasurement(MeasurementId measurementId);

    /// <summary>
    /// The measurements within <paramref name="radius"/> of a position (for the point cloud view).
    /// </summary>
    Task<IEnumerable<Measurement>> GetByPositionAsync(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double radius);

    /// <summary>
    /// A second name that forwards to GetByPositionAsync, so implementers write only that method
    /// and both calls give the same result.
    /// </summary>
    Task<IEnumerable<Measurement>> GetMeasurementsForPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double radius) => GetByPositionAsync(position, radius);
}
