/*
 * Stores and loads measurements by forwarding each call to a remote measurement service through a
 * service caller, with a mapper converting between model and transfer objects. Lookups and deletes
 * pass the current project id from the shared context, while create and save send only the mapped
 * measurement.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMeasurementSource : IMeasurementSource
{
	private readonly IProjectContext context;
	private readonly IServiceCaller<IMeasurementService> measurementService;
	private readonly MeasurementMapper mapper;

	public async Task CreateAsync(Measurement measurement)
	{
		await measurementService.CallAsync(service => service.CreateMeasurement(mapper.ToDto(measurement)));
	}

	public async Task DeleteAsync(MeasurementId measurementId)
	{
		await measurementService.CallAsync(service => service.DeleteMeasurement(context.ProjectId, measurementId));
	}

	public async Task<Measurement> GetAsync(MeasurementId measurementId)
	{
		var dto = await measurementService.CallAsync(service => service.GetMeasurement(context.ProjectId, measurementId));
		// Built with the project context, then filled from the returned data.
		var result = new Measurement(context);
		mapper.CopyToModelItem(dto, result);
		return result;
	}

	public async Task<IEnumerable<Measurement>> GetByAssetAsync(Asset asset)
	{
		// A null asset or one without an id returns an empty result without calling the service.
		if (asset?.AssetId == null)
			return Enumerable.Empty<Measurement>();

		// ToList runs the mapping once here instead of on each enumeration.
		return (await measurementService.CallAsync(service => service.GetMeasurements(context.ProjectId, asset.AssetId.Value)))
			.Select(mapper.ToModelItem)
			.ToList();
	}

	public async Task<IEnumerable<Measurement>> GetByPositionAsync(Vector3D position, double radius)
	{
		return (await measurementService.CallAsync(service => service.GetMeasurementsForPosition(context.ProjectId, position, radius)))
			.Select(mapper.ToModelItem)
			.ToList();
	}

	public async Task<Measurement> SaveAsync(Measurement measurement)
	{
		var returnDto = await measurementService.CallAsync(service => service.SaveMeasurement(mapper.ToDto(measurement)));
		// Returned data is copied into the caller's own instance, so server-side changes show on
		// it.
		mapper.CopyToModelItem(returnDto, measurement);
		return measurement;
	}
}
