// Stand-in for the R2S backend: markups drawn on assets: polygons (with their points), which users create, change and
// delete, and lines, which are only read.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class MarkupService(ModelStore store, UserSession session) : IMarkupService
{
    public Task<MarkupPolygonDto> GetPolygon(ProjectId projectId, MarkupPolygonId markupPolygonId)
    {
        lock (store)
        {
            return Task.FromResult(Describe(GetStoredPolygon(projectId, markupPolygonId)));
        }
    }

    public Task<IList<MarkupPolygonDto>> GetPolygons(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            IList<MarkupPolygonDto> polygons = store.MarkupPolygons
                .Where(polygon => polygon.ProjectId == projectId && polygon.ParentAssetId == assetId && IsVisible(polygon))
                .OrderBy(polygon => polygon.ZIndex)
                .Select(Describe)
                .ToList();
            return Task.FromResult(polygons);
        }
    }

    public Task<MarkupPolygonDto> CreateMarkupPolygon(MarkupPolygonDto markupPolygon)
    {
        lock (store)
        {
            markupPolygon.MarkupPolygonId = null;
            return Task.FromResult(Save(markupPolygon));
        }
    }

    public Task<MarkupPolygonDto> SaveMarkupPolygon(MarkupPolygonDto markupPolygon)
    {
        lock (store)
        {
            return Task.FromResult(Save(markupPolygon));
        }
    }

    public Task DeleteMarkupPolygon(ProjectId projectId, MarkupPolygonId markupPolygonId)
    {
        lock (store)
        {
            MarkupPolygonDto polygon = GetStoredPolygon(projectId, markupPolygonId);
            CheckNotLockedByOther(polygon);
            store.MarkupPolygons.Remove(polygon);
        }
        return Task.CompletedTask;
    }

    public Task<MarkupLineDto> GetLine(ProjectId projectId, MarkupLineId markupLineId)
    {
        lock (store)
        {
            MarkupLineDto line = store.MarkupLines.SingleOrDefault(l => l.ProjectId == projectId && l.MarkupLineId == markupLineId)
                ?? ModelStore.NotFound<MarkupLineDto>("markup line");
            return Task.FromResult(ModelStore.Copy(line));
        }
    }

    public Task<IList<MarkupLineDto>> GetLines(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            IList<MarkupLineDto> lines = store.MarkupLines
                .Where(line => line.ProjectId == projectId && line.ParentAssetId == assetId)
                .OrderBy(line => line.ZIndex)
                .Select(ModelStore.Copy)
                .ToList();
            return Task.FromResult(lines);
        }
    }

    /// <summary>
    /// Creates the polygon when it has no id, else replaces it, provided nobody changed it since it was read.
    /// </summary>
    private MarkupPolygonDto Save(MarkupPolygonDto polygon)
    {
        ProjectId projectId = polygon.ProjectId ?? ModelStore.NotFound<ProjectId>("project");
        store.GetAsset(projectId, polygon.ParentAssetId ?? ModelStore.NotFound<AssetId>("asset"));
        List<MarkupPolygonPointDto> points = polygon.PolygonPoints?.ToList() ?? [];
        if (points.Count < 3)
            throw new FaultException("A markup polygon needs at least three points.");

        if (polygon.MarkupPolygonId == null)
        {
            polygon.MarkupPolygonId = new MarkupPolygonId(store.NewId());
            polygon.ResourceId = polygon.ResourceId == Guid.Empty ? Guid.NewGuid() : polygon.ResourceId;
            polygon.CreatedByUserId = session.User?.UserId.Value;
            store.MarkupPolygons.Add(polygon);
        }
        else
        {
            MarkupPolygonDto stored = GetStoredPolygon(projectId, polygon.MarkupPolygonId.Value);
            ModelStore.CheckRowVersion(stored.RowVersion, polygon.RowVersion, "markup");
            CheckNotLockedByOther(stored);
            polygon.ResourceId = stored.ResourceId;
            polygon.CreatedByUserId = stored.CreatedByUserId;
            store.MarkupPolygons[store.MarkupPolygons.IndexOf(stored)] = polygon;
        }

        for (int i = 0; i < points.Count; i++)
        {
            points[i].MarkupPolygonPointId ??= new MarkupPolygonPointId(store.NewId());
            points[i].ParentPolygonId = polygon.MarkupPolygonId;
            points[i].ProjectId = projectId;
            points[i].Index ??= i;
        }
        polygon.PolygonPoints = points;
        polygon.RowVersion = store.NewRowVersion();
        return Describe(polygon);
    }

    private MarkupPolygonDto GetStoredPolygon(ProjectId projectId, MarkupPolygonId markupPolygonId)
    {
        return store.MarkupPolygons.SingleOrDefault(polygon => polygon.ProjectId == projectId && polygon.MarkupPolygonId == markupPolygonId)
            ?? ModelStore.NotFound<MarkupPolygonDto>("markup");
    }

    private bool IsVisible(MarkupPolygonDto polygon)
    {
        return polygon.IsPublic || polygon.CreatedByUserId == session.User?.UserId.Value;
    }

    private void CheckNotLockedByOther(MarkupPolygonDto polygon)
    {
        if (polygon.IsLocked && polygon.CreatedByUserId != session.User?.UserId.Value)
            throw new FaultException("The markup is locked by the user who created it.");
    }

    /// <summary>
    /// A copy of the polygon with the names of the asset and tag it is associated with.
    /// </summary>
    private MarkupPolygonDto Describe(MarkupPolygonDto polygon)
    {
        MarkupPolygonDto copy = ModelStore.Copy(polygon);
        copy.AssociatedAssetName = store.Assets.SingleOrDefault(asset => asset.AssetId == polygon.AssociatedAssetId)?.Asset.Name;
        TagRecord tag = polygon.AssociatedTagId.HasValue ? store.FindTag(polygon.AssociatedTagId.Value) : null;
        copy.AssociatedTagName = tag?.Tag.Name;
        copy.AssociatedTagDatasetId = tag?.Tag.TagDatasetId ?? polygon.AssociatedTagDatasetId;
        return copy;
    }
}
