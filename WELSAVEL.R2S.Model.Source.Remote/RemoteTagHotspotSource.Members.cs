/*
 * Creates, moves and deletes tag hotspots through an ITagHotspotService caller, with a
 * TagHotspotMapper bound to the project context.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagHotspotSource
{
    public RemoteTagHotspotSource(IProjectContext context, IServiceCaller<ITagHotspotService> tagHotspotService)
    {
        this.context = context;
        this.tagHotspotService = tagHotspotService;
        tagHotspotMapper = new TagHotspotMapper(context);
    }

    /// <summary>
    /// The new hotspot exists only in memory, with the context's ProjectId set. No service call
    /// happens here.
    /// </summary>
    public Task<TagHotspot> CreateNew() => Task.FromResult(new TagHotspot(context) { ProjectId = context.ProjectId });

    public Task CreateTagHotspot(TagHotspot tagHotspot) => CreateTagHotspotAsync(tagHotspot);

    /// <summary>
    /// Both delete calls take the ProjectId from the caller rather than from the stored context.
    /// </summary>
    public Task DeleteHotspotsOnPositionedAssets(ProjectId projectId, TagId associatedTagId) => DeleteHotspotsOnPositionedAssetsAsync(projectId, associatedTagId);

    public Task DeleteTagHotspot(ProjectId projectId, TagHotspotId tagHotspotId) => DeleteTagHotspotAsync(projectId, tagHotspotId);

    public Task MoveTagHotspot(TagHotspot tagHotspot) => MoveTagHotspotAsync(tagHotspot);
}
