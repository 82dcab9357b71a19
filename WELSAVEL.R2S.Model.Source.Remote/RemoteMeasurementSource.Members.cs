/*
 * Reads, saves, creates and deletes measurements through an IMeasurementService caller, with a
 * MeasurementMapper bound to the project context. Every public member forwards to an async helper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMeasurementSource
{
    public RemoteMeasurementSource(IProjectContext context, IServiceCaller<IMeasurementService> measurementService)
    {
        this.context = context;
        this.measurementService = measurementService;
        mapper = new MeasurementMapper(context);
    }

    public Task<IEnumerable<Measurement>> GetMeasurementsForAsset(Asset asset) => GetByAssetAsync(asset);

    public Task<Measurement> GetMeasurement(MeasurementId measurementId) => GetAsync(measurementId);

    /// <summary>
    /// SaveMeasurement returns the measurement produced by the save, while CreateMeasurement
    /// returns only a Task with no result.
    /// </summary>
    public Task<Measurement> SaveMeasurement(Measurement measurement) => SaveAsync(measurement);

    public Task CreateMeasurement(Measurement measurement) => CreateAsync(measurement);

    public Task DeleteMeasurement(MeasurementId measurementId) => DeleteAsync(measurementId);
}
