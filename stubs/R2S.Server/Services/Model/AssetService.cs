// Stand-in for the R2S backend: the assets of a project (images, plans, point clouds, documents...) with their places
// in the world: closest assets, containing plans, bounding boxes, and the tags placed on or near them.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class AssetService(ModelStore store) : IAssetService
{
    /// <summary>
    /// The number of assets GetClosestAssetsForTag returns.
    /// </summary>
    public const int ClosestAssetCount = 5;

    public Task<int> GetAssetCount(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            return Task.FromResult(store.Assets.Count(asset => asset.ProjectId == projectId));
        }
    }

    public Task<CollectionResponse<AssetDto>> GetAssets(ProjectId projectId, PageSortFilterParameters pageSortFilterParameters, IList<AssetType> assetTypes)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IEnumerable<AssetRecord> assets = store.Assets
                .Where(asset => asset.ProjectId == projectId)
                .Where(asset => assetTypes == null || assetTypes.Count == 0 || assetTypes.Contains(asset.Asset.AssetType));
            if (pageSortFilterParameters == null)
                return Task.FromResult(new CollectionResponse<AssetDto>(assets.Select(asset => ModelStore.Copy(asset.Asset)).ToList()));

            return Task.FromResult<CollectionResponse<AssetDto>>(
                PageSortFilter.Apply(assets, pageSortFilterParameters, GetMember, asset => ModelStore.Copy(asset.Asset)));
        }
    }

    public Task<AssetDto> GetById(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            return Task.FromResult(ModelStore.Copy(store.GetAsset(projectId, assetId).Asset));
        }
    }

    public Task<AssetDto> SaveAsset(AssetDto asset)
    {
        if (string.IsNullOrWhiteSpace(asset.Name))
            throw new FaultException("An asset needs a name.");
        lock (store)
        {
            ProjectId projectId = asset.ProjectId ?? ModelStore.NotFound<ProjectId>("project");
            store.GetProject(projectId);
            if (asset.AssetClassId.HasValue && !store.AssetClasses.Any(assetClass => assetClass.AssetClassId == asset.AssetClassId && assetClass.ProjectId == projectId))
                ModelStore.NotFound<AssetClassDto>("asset class");

            AssetRecord record;
            if (asset.AssetId == null)
            {
                asset.AssetId = new AssetId(store.NewId());
                asset.ResourceId = asset.ResourceId == Guid.Empty ? Guid.NewGuid() : asset.ResourceId;
                record = new AssetRecord();
                store.Assets.Add(record);
            }
            else
            {
                record = store.GetAsset(projectId, asset.AssetId.Value);
                ModelStore.CheckRowVersion(record.Asset.RowVersion, asset.RowVersion, "asset");
                asset.ResourceId = record.Asset.ResourceId;
                asset.IsDefaultAsset = record.Asset.IsDefaultAsset;
            }

            asset.LastUpdatedUtc = DateTime.UtcNow;
            asset.RowVersion = store.NewRowVersion();
            record.Asset = asset;
            return Task.FromResult(ModelStore.Copy(asset));
        }
    }

    public Task DeleteAsset(AssetId assetId)
    {
        lock (store)
        {
            AssetRecord asset = store.Assets.SingleOrDefault(a => a.AssetId == assetId) ?? ModelStore.NotFound<AssetRecord>("asset");
            store.Assets.Remove(asset);
            store.Hotspots.RemoveAll(hotspot => hotspot.ParentAssetId == assetId || hotspot.AssociatedAssetId == assetId);
            store.TagHotspots.RemoveAll(hotspot => hotspot.ParentAssetId == assetId);
            store.MarkupPolygons.RemoveAll(polygon => polygon.ParentAssetId == assetId);
            store.MarkupLines.RemoveAll(line => line.ParentAssetId == assetId);
            store.Measurements.RemoveAll(measurement => measurement.ParentAssetId == assetId);
            ProjectRecord project = store.FindProject(asset.ProjectId);
            if (project?.DefaultAssetId == assetId)
                project.DefaultAssetId = null;
        }
        return Task.CompletedTask;
    }

    public Task<IList<int>> GetAssetAncestorStructureFolderIds(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            var ancestors = new List<int>();
            StructureFolderId? folderId = store.GetAsset(projectId, assetId).StructureFolderId;
            while (folderId.HasValue)
            {
                ancestors.Insert(0, folderId.Value.Value);
                folderId = store.StructureFolders.SingleOrDefault(folder => folder.StructureFolderId == folderId.Value)?.ParentStructureFolderId;
            }
            return Task.FromResult<IList<int>>(ancestors);
        }
    }

    public Task<AssetHotspotPlacementConfigDto> GetAssetHotspotPlacementConfig(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            return Task.FromResult(ModelStore.Copy(asset.HotspotPlacementConfig)
                ?? new AssetHotspotPlacementConfigDto { HotspotRadius = store.GetProject(projectId).Project.DefaultHotspotRange });
        }
    }

    public Task<AssetPlanDetailsDto> GetAssetPlanDetails(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            return Task.FromResult(ModelStore.Copy(asset.PlanDetails) ?? new AssetPlanDetailsDto { MeasurementScale2D = asset.Asset.MeasurementScale2D });
        }
    }

    public Task<AssetViewDto> GetAssetView(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            return Task.FromResult(ModelStore.Copy(asset.View) ?? new AssetViewDto { ResourceId = asset.Asset.ResourceId });
        }
    }

    public Task<IList<TaggedAssetDto>> GetAssetsForTag(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            store.GetTag(projectId, tagId);
            IList<TaggedAssetDto> assets = store.TagHotspots
                .Where(hotspot => hotspot.ProjectId == projectId && hotspot.Tag?.TagId == tagId && hotspot.ParentAssetId.HasValue)
                .Select(hotspot => ToTaggedAsset(store.GetAsset(projectId, hotspot.ParentAssetId.Value), TaggedAssetType.Hotspot, hotspot.TagHotspotId))
                .ToList();
            return Task.FromResult(assets);
        }
    }

    public Task<IList<TaggedAssetDto>> GetClosestAssetsForTag(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            Vector3Dto position = store.GetTag(projectId, tagId).Tag.Position;
            if (position == null)
                return Task.FromResult<IList<TaggedAssetDto>>([]);

            IList<TaggedAssetDto> assets = PositionedAssets(projectId)
                .OrderBy(asset => ModelStore.Distance(asset.Asset.Position, ModelStore.ToVector3D(position)))
                .Take(ClosestAssetCount)
                .Reverse()
                .Select(asset => ToTaggedAsset(asset, TaggedAssetType.Position, null))
                .ToList();
            return Task.FromResult(assets);
        }
    }

    public Task<AssetDto> GetClosestAssetToPosition(ProjectId projectId, Vector3D position)
    {
        lock (store)
        {
            AssetRecord closest = PositionedAssets(projectId).MinBy(asset => ModelStore.Distance(asset.Asset.Position, position));
            return Task.FromResult(ModelStore.Copy(closest?.Asset));
        }
    }

    public Task<AssetId?> GetContainingPlanIdForAsset(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            Vector3Dto position = store.GetAsset(projectId, assetId).Asset.Position;
            return Task.FromResult(position == null ? null : ContainingPlanId(projectId, ModelStore.ToVector3D(position)));
        }
    }

    public Task<AssetId?> GetContainingPlanIdForPosition(ProjectId projectId, Vector3D position)
    {
        lock (store)
        {
            return Task.FromResult(ContainingPlanId(projectId, position));
        }
    }

    public Task<BoundingBoxDto> GetBoundingBox(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            BoundingBoxDto box = ModelStore.Copy(asset.BoundingBox) ?? new BoundingBoxDto
            {
                MinWorldX = asset.Asset.Position?.X,
                MinWorldY = asset.Asset.Position?.Y,
                MinWorldZ = asset.Asset.Position?.Z,
                MaxWorldX = asset.Asset.Position?.X,
                MaxWorldY = asset.Asset.Position?.Y,
                MaxWorldZ = asset.Asset.Position?.Z,
            };
            box.AssetId = assetId;
            return Task.FromResult(box);
        }
    }

    public Task<IList<BoundingBoxDto>> GetPlanBoundingBoxes(ProjectId projectId)
    {
        lock (store)
        {
            IList<BoundingBoxDto> boxes = Plans(projectId)
                .Select(plan =>
                {
                    BoundingBoxDto box = ModelStore.Copy(plan.BoundingBox);
                    box.AssetId = plan.AssetId;
                    return box;
                })
                .ToList();
            return Task.FromResult(boxes);
        }
    }

    public Task<IList<PositionSearchDto>> GetPositionSearch(ProjectId projectId, Vector3D position, int skip, int take)
    {
        lock (store)
        {
            store.GetProject(projectId);
            // the 360° images around the position, which the client's position search model names panoramas
            IList<PositionSearchDto> results = PositionedAssets(projectId)
                .Where(asset => asset.Asset.AssetType is AssetType.Spherical or AssetType.Panorama)
                .OrderBy(asset => ModelStore.Distance(asset.Asset.Position, position))
                .Skip(skip)
                .Take(take)
                .Select(asset => new PositionSearchDto
                {
                    AssetId = asset.AssetId,
                    DisplayName = asset.Asset.Name,
                    AssetType = AssetType.Panorama,
                    Position = asset.Asset.Position,
                })
                .ToList();
            return Task.FromResult(results);
        }
    }

    private object GetMember(AssetRecord asset, string member)
    {
        return member switch
        {
            "Name" => asset.Asset.Name,
            "CustomFilter_Asset_AssetClass" => store.AssetClasses.SingleOrDefault(assetClass => assetClass.AssetClassId == asset.Asset.AssetClassId)?.Name,
            "LastUpdatedUtc" => asset.Asset.LastUpdatedUtc,
            "X" => asset.Asset.Position?.X,
            "Y" => asset.Asset.Position?.Y,
            "Z" => asset.Asset.Position?.Z,
            _ => throw new FaultException($"Assets cannot be sorted or filtered by '{member}'."),
        };
    }

    private IEnumerable<AssetRecord> PositionedAssets(ProjectId projectId)
    {
        return store.Assets.Where(asset => asset.ProjectId == projectId && asset.Asset.Position != null && !asset.Asset.IsArchived);
    }

    private IEnumerable<AssetRecord> Plans(ProjectId projectId)
    {
        return store.Assets.Where(asset => asset.ProjectId == projectId
            && asset.Asset.AssetType is AssetType.Plan or AssetType.Plan3D
            && asset.BoundingBox != null);
    }

    /// <summary>
    /// The smallest plan whose extent contains the position (in x and y, and in z where the plan has heights).
    /// </summary>
    private AssetId? ContainingPlanId(ProjectId projectId, Vector3D position)
    {
        return Plans(projectId)
            .Where(plan => Contains(plan.BoundingBox, position))
            .OrderBy(plan => (plan.BoundingBox.MaxWorldX - plan.BoundingBox.MinWorldX) * (plan.BoundingBox.MaxWorldY - plan.BoundingBox.MinWorldY))
            .Select(plan => (AssetId?)plan.AssetId)
            .FirstOrDefault();
    }

    public static bool Contains(BoundingBoxDto box, Vector3D position)
    {
        return !(position.X < box.MinWorldX || position.X > box.MaxWorldX
            || position.Y < box.MinWorldY || position.Y > box.MaxWorldY
            || position.Z < box.MinWorldZ || position.Z > box.MaxWorldZ);
    }

    private TaggedAssetDto ToTaggedAsset(AssetRecord asset, TaggedAssetType taggedAssetType, TagHotspotId? tagHotspotId)
    {
        return new TaggedAssetDto
        {
            ResourceId = asset.Asset.ResourceId,
            AssetId = asset.AssetId,
            AssetClassId = asset.Asset.AssetClassId,
            Name = asset.Asset.Name,
            Description = asset.Asset.Description,
            RowVersion = asset.Asset.RowVersion,
            ProjectId = asset.ProjectId,
            SurveyId = asset.Asset.SurveyId,
            SurveyDate = store.Surveys.SingleOrDefault(survey => survey.SurveyId == asset.Asset.SurveyId)?.Date,
            Position = ModelStore.Copy(asset.Asset.Position),
            AssetTypeString = asset.Asset.AssetType.ToString(),
            AssetType = asset.Asset.AssetType,
            TagHotspotId = tagHotspotId,
            TaggedAssetType = taggedAssetType,
            Tilt = asset.Asset.Tilt,
            Pan = asset.Asset.Pan,
        };
    }
}
