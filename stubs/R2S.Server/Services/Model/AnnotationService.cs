// Stand-in for the R2S backend: searches a project's annotations (markup polygons and measurements) by type and text.
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class AnnotationService(ModelStore store, UserSession session) : IAnnotationService
{
    /// <summary>
    /// Gets one page (from StartIndex, Count items; all when Count is 0) of the markups and measurements whose type is one
    /// of the types asked for ("Markup", "Measurement", or a MarkupType or MeasurementType name) and whose name or
    /// description holds the search term.
    /// </summary>
    public Task<CollectionResponse<AnnotationSearchDto>> GetFilteredAnnotations(ProjectId projectId, AnnotationFilterParameters filterParameters)
    {
        lock (store)
        {
            store.GetProject(projectId);
            int? userId = session.User?.UserId.Value;
            IList<string> types = filterParameters.AnnotationTypes ?? [];

            IEnumerable<AnnotationSearchDto> markups = store.MarkupPolygons
                .Where(polygon => polygon.ProjectId == projectId && (polygon.IsPublic || polygon.CreatedByUserId == userId))
                .Where(polygon => types.Count == 0 || HasType(types, "Markup", polygon.MarkupType.ToString()))
                .Select(polygon => new AnnotationSearchDto
                {
                    MarkupPolygonId = polygon.MarkupPolygonId,
                    ResourceId = polygon.ResourceId,
                    ProjectId = polygon.ProjectId,
                    Name = polygon.Name,
                    Description = polygon.Description,
                    MarkupType = polygon.MarkupType,
                    CreatedByUserId = polygon.CreatedByUserId,
                    IsPublic = polygon.IsPublic,
                    IsLocked = polygon.IsLocked,
                    AssetId = polygon.ParentAssetId,
                });
            IEnumerable<AnnotationSearchDto> measurements = store.Measurements
                .Where(measurement => measurement.ProjectId == projectId && (measurement.IsPublic || measurement.CreatedByUserId == userId))
                .Where(measurement => types.Count == 0 || HasType(types, "Measurement", measurement.MeasurementType.ToString()))
                .Select(measurement => new AnnotationSearchDto
                {
                    MeasurementId = measurement.MeasurementId,
                    ResourceId = measurement.ResourceId,
                    ProjectId = measurement.ProjectId,
                    Name = measurement.Name,
                    Description = measurement.Description,
                    MeasurementType = measurement.MeasurementType,
                    CreatedByUserId = measurement.CreatedByUserId,
                    IsPublic = measurement.IsPublic,
                    IsLocked = measurement.IsLocked,
                    AssetId = measurement.ParentAssetId,
                });

            string term = filterParameters.SearchTerm?.Trim();
            List<AnnotationSearchDto> found = markups.Concat(measurements)
                .Where(annotation => string.IsNullOrEmpty(term)
                    || (annotation.Name ?? string.Empty).Contains(term, StringComparison.OrdinalIgnoreCase)
                    || (annotation.Description ?? string.Empty).Contains(term, StringComparison.OrdinalIgnoreCase))
                .OrderBy(annotation => annotation.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            foreach (AnnotationSearchDto annotation in found)
            {
                AssetRecord asset = store.Assets.SingleOrDefault(a => a.AssetId == annotation.AssetId);
                annotation.AssetType = asset?.Asset.AssetType;
                annotation.Pan = asset?.Asset.Pan;
                annotation.Tilt = asset?.Asset.Tilt;
            }

            List<AnnotationSearchDto> page = found.Skip(filterParameters.StartIndex)
                .Take(filterParameters.Count > 0 ? filterParameters.Count : int.MaxValue)
                .ToList();
            return Task.FromResult<CollectionResponse<AnnotationSearchDto>>(
                new OffsetCollectionResponse<AnnotationSearchDto>(page, filterParameters.StartIndex, page.Count, found.Count));
        }
    }

    private static bool HasType(IList<string> types, string kind, string typeName)
    {
        return types.Any(type => string.Equals(type, kind, StringComparison.OrdinalIgnoreCase) || string.Equals(type, typeName, StringComparison.OrdinalIgnoreCase));
    }
}
