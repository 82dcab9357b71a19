using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Creation takes two steps: CreateNew builds a TagHotspot without committing it, and
    /// CreateTagHotspot saves it. The delete calls need the ProjectId alongside the hotspot or tag
    /// id. MoveTagHotspot takes the updated TagHotspot itself, so update the hotspot before calling
    /// it.
    /// </summary>
    public interface ITagHotspotSource
    {
        /// <summary>
        /// Create a TagHotspot does not commit to the database
        /// </summary>
        Task<TagHotspot> CreateNew();

        /// <summary>
        /// Save the new TagHotspot
        /// </summary>
        /// <param name="tagHotspot">The tag hotspot to save</param>
        Task CreateTagHotspot(TagHotspot tagHotspot);

        /// <summary>
        /// Used to delete hotspots on assets that are already positioned for a particular tag. This is useful when you want to move the tag
        /// position but you don't want to move the hotspot position
        /// </summary>
        /// <param name="projectId">The id of the project to delete the tag hotspots in</param>
        /// <param name="associatedTagId">The associated tag id</param>
        Task DeleteHotspotsOnPositionedAssets(ProjectId projectId, TagId associatedTagId);

        /// <summary>
        /// Deletes a TagHotspot
        /// </summary>
        /// <param name="projectId">The id of the project to delete the hotsot in</param>
        /// <param name="tagHotspotId">The id of the tag hotspot to delete</param>
        Task DeleteTagHotspot(ProjectId projectId, TagHotspotId tagHotspotId);

        /// <summary>
        /// Moves an existing tag hotspot
        /// </summary>
        /// <param name="tagHotspot">The updated TagHotspot</param>
        Task MoveTagHotspot(TagHotspot tagHotspot);
    }
}
