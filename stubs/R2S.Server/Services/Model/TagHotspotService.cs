// Stand-in for the R2S backend: datatags placed on assets (by pan and tilt, or x and y on a plan).
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagHotspotService(ModelStore store) : ITagHotspotService
{
    public Task<TagHotspotDto> CreateTagHotspot(TagHotspotDto tagHotspot)
    {
        lock (store)
        {
            ProjectId projectId = tagHotspot.ProjectId ?? ModelStore.NotFound<ProjectId>("project");
            TagRecord tag = store.GetTag(projectId, tagHotspot.Tag?.TagId ?? ModelStore.NotFound<TagId>("tag"));
            store.GetAsset(projectId, tagHotspot.ParentAssetId ?? ModelStore.NotFound<AssetId>("asset"));
            var stored = new TagHotspotDto
            {
                ProjectId = projectId,
                TagHotspotId = new TagHotspotId(store.NewId()),
                ParentAssetId = tagHotspot.ParentAssetId,
                XOrPan = tagHotspot.XOrPan,
                YOrTilt = tagHotspot.YOrTilt,
                Tag = new TagDto { TagId = tag.TagId },
            };
            store.TagHotspots.Add(stored);
            return Task.FromResult(TagService.Describe(store, stored));
        }
    }

    public Task<TagHotspotDto> MoveTagHotspot(TagHotspotDto tagHotspot)
    {
        lock (store)
        {
            TagHotspotDto stored = GetStored(tagHotspot.ProjectId ?? ModelStore.NotFound<ProjectId>("project"), tagHotspot.TagHotspotId ?? ModelStore.NotFound<TagHotspotId>("tag hotspot"));
            stored.XOrPan = tagHotspot.XOrPan;
            stored.YOrTilt = tagHotspot.YOrTilt;
            return Task.FromResult(TagService.Describe(store, stored));
        }
    }

    public Task DeleteTagHotspot(ProjectId projectId, TagHotspotId tagHotspotId)
    {
        lock (store)
        {
            store.TagHotspots.Remove(GetStored(projectId, tagHotspotId));
        }
        return Task.CompletedTask;
    }

    public Task DeleteHotspotsOnPositionedAssets(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            store.GetTag(projectId, tagId);
            store.TagHotspots.RemoveAll(hotspot => hotspot.ProjectId == projectId
                && hotspot.Tag?.TagId == tagId
                && store.Assets.Any(asset => asset.AssetId == hotspot.ParentAssetId && asset.Asset.Position != null));
        }
        return Task.CompletedTask;
    }

    private TagHotspotDto GetStored(ProjectId projectId, TagHotspotId tagHotspotId)
    {
        return store.TagHotspots.SingleOrDefault(hotspot => hotspot.ProjectId == projectId && hotspot.TagHotspotId == tagHotspotId)
            ?? ModelStore.NotFound<TagHotspotDto>("tag hotspot");
    }
}
