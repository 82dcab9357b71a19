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
}
