/*
 * Converts measurements and their points between DTOs and models. DTO positions are Vector3Dto
 * values, while model points hold separate X, Y and Z numbers. ToModelItem creates a measurement
 * bound to the project context and fills it through CopyToModelItem.
 */
using System.Linq;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps measurements with their points.
/// </summary>
public class MeasurementMapper
{
    /// <summary>
    /// Supplies the fallback project ID for DTOs and the context for each new model measurement and
    /// point.
    /// </summary>
    private readonly IProjectContext context;

    public MeasurementMapper(IProjectContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// ProjectId falls back to the context's project when the measurement has none, for the
    /// measurement and each point alike; a null point list stays null.
    /// </summary>
    public MeasurementDto ToDto(Measurement measurement)
    {
        // For example, a measurement with a null ProjectId in a context whose project is 5 is sent
        // with ProjectId 5, and so is each of its points.
        return new MeasurementDto
        {
            MeasurementId = measurement.MeasurementId,
            ResourceId = measurement.ResourceId,
            ProjectId = measurement.ProjectId ?? context.ProjectId,
            ParentAssetId = measurement.ParentAssetId,
            CameraPosition = measurement.CameraPosition.HasValue ? new Vector3Dto(measurement.CameraPosition.Value) : null,
            AssociatedAssetId = measurement.AssociatedAssetId,
            AssociatedAssetName = measurement.AssociatedAssetName,
            AssociatedTagId = measurement.AssociatedTagId,
            AssociatedTagName = measurement.AssociatedTagName,
            AssociatedTagDatasetId = measurement.AssociatedTagDatasetId,
            Name = measurement.Name,
            Description = measurement.Description,
            MeasurementType = measurement.MeasurementType,
            CreatedByUserId = measurement.CreatedByUserId,
            Index = measurement.Index,
            IsPublic = measurement.IsPublic,
            IsLocked = measurement.IsLocked,
            RowVersion = measurement.RowVersion,
            MeasurementPoints = measurement.MeasurementPoints?
                .Select(point => new MeasurementPointDto
                {
                    MeasurementPointId = point.MeasurementPointId,
                    ResourceId = point.ResourceId,
                    ProjectId = measurement.ProjectId ?? context.ProjectId,
                    ParentMeasurementId = point.ParentMeasurementId,
                    Index = point.Index,
                    Position = new Vector3Dto { X = point.X, Y = point.Y, Z = point.Z },
                })
                .ToList(),
        };
    }

    public void CopyToModelItem(MeasurementDto dto, Measurement measurement)
    {
        // Points are sorted by Index into new objects; a point with no Position gets 0 for X, Y
        // and Z, and a null point list becomes an empty one.
        measurement.MeasurementPoints = dto.MeasurementPoints?
            .OrderBy(point => point.Index)
            .Select(point => new MeasurementPoint(context)
            {
                MeasurementPointId = point.MeasurementPointId,
                ResourceId = point.ResourceId,
                ParentMeasurementId = point.ParentMeasurementId,
                Index = point.Index,
                X = point.Position?.X ?? 0,
                Y = point.Position?.Y ?? 0,
                Z = point.Position?.Z ?? 0,
            })
            .ToList() ?? new List<MeasurementPoint>();
        // ProjectId is not read from the DTO.
        measurement.MeasurementId = dto.MeasurementId;
        measurement.ResourceId = dto.ResourceId;
        measurement.Name = dto.Name;
        measurement.Description = dto.Description;
        measurement.ParentAssetId = dto.ParentAssetId;
        // A missing camera position stays null, as it does in ToDto.
        measurement.CameraPosition = dto.CameraPosition?.ToVector3D();
        measurement.AssociatedAssetId = dto.AssociatedAssetId;
        measurement.AssociatedAssetName = dto.AssociatedAssetName;
        measurement.AssociatedTagId = dto.AssociatedTagId;
        measurement.AssociatedTagName = dto.AssociatedTagName;
        measurement.AssociatedTagDatasetId = dto.AssociatedTagDatasetId;
        measurement.MeasurementType = dto.MeasurementType;
        measurement.CreatedByUserId = dto.CreatedByUserId;
        measurement.Index = dto.Index;
        measurement.IsPublic = dto.IsPublic;
        measurement.IsLocked = dto.IsLocked;
        measurement.RowVersion = dto.RowVersion;
    }

    /// <summary>
    /// Use this for a new model; use CopyToModelItem to update a measurement already held.
    /// </summary>
    public Measurement ToModelItem(MeasurementDto dto)
    {
        var measurement = new Measurement(context);
        CopyToModelItem(dto, measurement);
        return measurement;
    }
}
