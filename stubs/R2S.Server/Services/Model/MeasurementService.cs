// Stand-in for the R2S backend: measurements (points, lines, areas...) made on assets, and those near a position.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class MeasurementService(ModelStore store, UserSession session) : IMeasurementService
{
    public Task<MeasurementDto> GetMeasurement(ProjectId projectId, MeasurementId measurementId)
    {
        lock (store)
        {
            return Task.FromResult(Describe(GetStored(projectId, measurementId)));
        }
    }

    public Task<IList<MeasurementDto>> GetMeasurements(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            IList<MeasurementDto> measurements = store.Measurements
                .Where(measurement => measurement.ProjectId == projectId && measurement.ParentAssetId == assetId && IsVisible(measurement))
                .OrderBy(measurement => measurement.Index)
                .Select(Describe)
                .ToList();
            return Task.FromResult(measurements);
        }
    }

    /// <summary>
    /// Gets the measurements with a point within the radius of the position.
    /// </summary>
    public Task<IList<MeasurementDto>> GetMeasurementsForPosition(ProjectId projectId, Vector3D position, double radius)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<MeasurementDto> measurements = store.Measurements
                .Where(measurement => measurement.ProjectId == projectId && IsVisible(measurement))
                .Where(measurement => (measurement.MeasurementPoints ?? []).Any(point => point.Position != null && ModelStore.Distance(point.Position, position) <= radius))
                .OrderBy(measurement => measurement.MeasurementPoints.Where(point => point.Position != null).Min(point => ModelStore.Distance(point.Position, position)))
                .Select(Describe)
                .ToList();
            return Task.FromResult(measurements);
        }
    }

    public Task<MeasurementDto> CreateMeasurement(MeasurementDto measurement)
    {
        lock (store)
        {
            measurement.MeasurementId = null;
            return Task.FromResult(Save(measurement));
        }
    }

    public Task<MeasurementDto> SaveMeasurement(MeasurementDto measurement)
    {
        lock (store)
        {
            return Task.FromResult(Save(measurement));
        }
    }

    public Task DeleteMeasurement(ProjectId projectId, MeasurementId measurementId)
    {
        lock (store)
        {
            MeasurementDto measurement = GetStored(projectId, measurementId);
            CheckNotLockedByOther(measurement);
            store.Measurements.Remove(measurement);
        }
        return Task.CompletedTask;
    }

    private MeasurementDto Save(MeasurementDto measurement)
    {
        ProjectId projectId = measurement.ProjectId ?? ModelStore.NotFound<ProjectId>("project");
        store.GetProject(projectId);
        if (measurement.ParentAssetId.HasValue)
            store.GetAsset(projectId, measurement.ParentAssetId.Value);
        List<MeasurementPointDto> points = measurement.MeasurementPoints?.ToList() ?? [];
        if (points.Count == 0)
            throw new FaultException("A measurement needs at least one point.");

        if (measurement.MeasurementId == null)
        {
            measurement.MeasurementId = new MeasurementId(store.NewId());
            measurement.ResourceId = measurement.ResourceId == Guid.Empty ? Guid.NewGuid() : measurement.ResourceId;
            measurement.CreatedByUserId = session.User?.UserId.Value;
            measurement.Index = store.Measurements.Count(m => m.ProjectId == projectId) + 1;
            store.Measurements.Add(measurement);
        }
        else
        {
            MeasurementDto stored = GetStored(projectId, measurement.MeasurementId.Value);
            ModelStore.CheckRowVersion(stored.RowVersion, measurement.RowVersion, "measurement");
            CheckNotLockedByOther(stored);
            measurement.ResourceId = stored.ResourceId;
            measurement.CreatedByUserId = stored.CreatedByUserId;
            store.Measurements[store.Measurements.IndexOf(stored)] = measurement;
        }

        for (int i = 0; i < points.Count; i++)
        {
            points[i].MeasurementPointId ??= new MeasurementPointId(store.NewId());
            points[i].ParentMeasurementId = measurement.MeasurementId;
            points[i].ProjectId = projectId;
            points[i].Index ??= i;
        }
        measurement.MeasurementPoints = points;
        measurement.RowVersion = store.NewRowVersion();
        return Describe(measurement);
    }

    private MeasurementDto GetStored(ProjectId projectId, MeasurementId measurementId)
    {
        return store.Measurements.SingleOrDefault(m => m.ProjectId == projectId && m.MeasurementId == measurementId)
            ?? ModelStore.NotFound<MeasurementDto>("measurement");
    }

    private bool IsVisible(MeasurementDto measurement)
    {
        return measurement.IsPublic || measurement.CreatedByUserId == session.User?.UserId.Value;
    }

    private void CheckNotLockedByOther(MeasurementDto measurement)
    {
        if (measurement.IsLocked && measurement.CreatedByUserId != session.User?.UserId.Value)
            throw new FaultException("The measurement is locked by the user who created it.");
    }

    private MeasurementDto Describe(MeasurementDto measurement)
    {
        MeasurementDto copy = ModelStore.Copy(measurement);
        copy.AssociatedAssetName = store.Assets.SingleOrDefault(asset => asset.AssetId == measurement.AssociatedAssetId)?.Asset.Name;
        TagRecord tag = measurement.AssociatedTagId.HasValue ? store.FindTag(measurement.AssociatedTagId.Value) : null;
        copy.AssociatedTagName = tag?.Tag.Name;
        copy.AssociatedTagDatasetId = tag?.Tag.TagDatasetId ?? measurement.AssociatedTagDatasetId;
        return copy;
    }
}
