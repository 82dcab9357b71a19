/*
 * Sends tag hotspot create, move and delete requests to a remote service through an
 * IServiceCaller, converting model hotspots to DTOs with the mapper before sending. Each method
 * awaits the remote call and returns no result.
 */
#region Using

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

using Codify.Common.WebServices;

using System.Threading.Tasks;

#endregion

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteTagHotspotSource : ITagHotspotSource
    {
        private readonly IProjectContext context;

        private readonly IServiceCaller<ITagHotspotService> tagHotspotService;

        private readonly TagHotspotMapper tagHotspotMapper;

        public async Task CreateTagHotspotAsync(TagHotspot tagHotspot)
        {
            // The mapper call sits inside the lambda given to CallAsync, so the DTO is built when
            // that lambda is invoked.
            await tagHotspotService.CallAsync(service => service.CreateTagHotspot(this.tagHotspotMapper.ToDto(tagHotspot)));
        }

        public async Task DeleteHotspotsOnPositionedAssetsAsync(ProjectId projectId, TagId associatedTagId)
        {
            // Takes plain ids instead of a mapped model object, so no DTO conversion is needed.
            await tagHotspotService.CallAsync(service => service.DeleteHotspotsOnPositionedAssets(projectId, associatedTagId));
        }

        public async Task DeleteTagHotspotAsync(ProjectId projectId, TagHotspotId tagHotspotId)
        {
            await tagHotspotService.CallAsync(service => service.DeleteTagHotspot(projectId, tagHotspotId));
        }

        public async Task MoveTagHotspotAsync(TagHotspot tagHotspot)
        {
            // Sends the whole hotspot as a DTO, the same as creation.
            await tagHotspotService.CallAsync(service => service.MoveTagHotspot(this.tagHotspotMapper.ToDto(tagHotspot)));
        }
    }
}
