/*
 * Deletes, reloads and saves a tag dataset for the current project. Save copies the form DTO onto
 * the loaded item, or onto a new one when none is loaded. It then stores the item, takes back the
 * stored result and refreshes the project's tag dataset icon cache.
 */
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.Extensions.DependencyInjection;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditViewModel : SingleEntityPageViewModelBase
{
    public async Task DeleteTagDataset()
    {
        if (Item?.TagDatasetId != null)
        {
            // Set before the delete so that LoadLookupsAfterUpdate skips reloading a dataset that
            // is being removed.
            IsDeleting = true;

            await TagDatasetSource.DeleteTagDataset(Item);

            NavigationManager.NavigateTo(ModelRoutes.GetTagDatasetsRoute(Project.UrlSlug));
        }
    }

    public async Task LoadLookupsAfterUpdate()
    {
        if (!IsNew && !IsDeleting)
        {
            var item = await TagDatasetSource.GetTagDataset((TagDatasetId)EditableEntityId.Value);
            ReceiveItem(item);
        }
    }

    public async Task Save()
    {
        var item = Item ?? await TagDatasetSource.CreateNew();
        Mapper.CopyToModelItem(Dto, item);

        item = await TagDatasetSource.SaveTagDataset(item);

        ReceiveItem(item);

        await ProjectTagDatasetIconCache.ForceRefresh(Project);
    }
}
