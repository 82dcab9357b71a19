/*
 * Rebuilds the editor for the current project: loads dataset lookups, creates the mapper, fills
 * the DTO, then subscribes to events.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagEditor
{
    private async Task ContextChangedAsync()
    {
        await LoadLookups();
        mapper = new TagMapper(CurrentProject.ProjectId);

        // An existing tag is fetched and mapped; otherwise a blank DTO is tied to the project.
        if (TagId != null)
        {

            var p = await CurrentProject.Tags.GetTag(TagId.Value);

            Dto = mapper.ToDto(p);
        }
        else
        {
            Dto = new TagDto() { ProjectId = CurrentProject.ProjectId };
        }

        await SubscribeToEvents();
    }
}
