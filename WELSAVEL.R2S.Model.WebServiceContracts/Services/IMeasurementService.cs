/*
 * Asynchronous contract for a project's measurements: read one by id, all for an asset, or those
 * for a Vector3D position and radius, plus create, save and delete.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IMeasurementService
{
    Task<MeasurementDto> GetMeasurement(ProjectId projectId, MeasurementId measurementId);

    Task<IList<MeasurementDto>> GetMeasurements(ProjectId projectId, AssetId assetId);

    Task<IList<MeasurementDto>> GetMeasurementsForPosition(ProjectId projectId, Vector3D position, double radius);

    /// <summary>
    /// Create and save take only the DTO, so project and id are carried inside it.
    /// </summary>
    Task<MeasurementDto> CreateMeasurement(MeasurementDto measurement);

    Task<MeasurementDto> SaveMeasurement(MeasurementDto measurement);

    Task DeleteMeasurement(ProjectId projectId, MeasurementId measurementId);
}
