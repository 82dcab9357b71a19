/*
 * Backs the general tab for editing a tag: it prepares a blank tag, loads an existing tag with its
 * dataset settings, lists datasets and the tag's assets, confirms archiving, and deletes. Save
 * maps the DTO onto the current item or a newly created one. It creates the tag when it has no
 * TagId yet, otherwise updates it, and then takes back the returned item.
 */
using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit;

public partial class TagEditGeneralViewModel : SingleEntityPageViewModelBase
{
    public async Task<bool> ConfirmArchive()
    {
        var confirmed = await PromptDialogService.ShowWarningMessageBoxAsync(
            title: ModelClientStrings.Archive,
            message: ModelClientStrings.ArchiveConfirmationText,
            confirmButtonText: ModelClientStrings.Archive,
            DialogButtonClass.Danger);

        return confirmed;
    }

    public async Task PrepareNewTag()
    {
        await LoadLookups();

        Dto = new TagDto
        {
           IsArchived = false,
           ProjectId = ProjectId
        };

        // Cleared so that LoadLookupsAfterUpdate does not treat a new tag as one being deleted.
        IsDeleting = false;
    }

    public async Task DeleteTag()
    {
        if (Item?.TagDatasetId != null)
        {
            IsDeleting = true;

            await TagSource.DeleteTag(Item);

            NavigationManager.NavigateTo(ModelRoutes.GetTagsRoute(Project.UrlSlug));
        }
    }

    public async Task LoadAssets()
    {
        if (Project?.Assets != null && Item?.TagId != null)
            Assets = await Project.Assets.GetAssetsForTag(Item.TagId.Value);   
    }

    public async Task LoadLookupsAfterUpdate()
    {
        await LoadLookups();

        if (!IsNew && !IsDeleting)
        {
            var item = await TagSource.GetTag((TagId)EditableEntityId.Value);
            // Settings come from the loaded tag's own dataset, so the stored tag must carry a
            // TagDatasetId here.
            var tagDatasetSettings = await Project.TagDatasets.GetTagDatasetSettings(item.TagDatasetId.Value);

            TagDatasetSettings = tagDatasetSettings;
            
            ReceiveItem(item);
        }
    }

    public async Task LoadTagDatasetLookup()
    {
        var tagDatasetSet = await Project.TagDatasets.FindAll();
        tagDatasetLookup = tagDatasetSet;
    }

    public async Task NavigateToAsset(object assetChip)
    {
        // Chips that are not TaggedAsset instances are ignored.
        if (assetChip is TaggedAsset asset)
            await TagPositionHelper.NavigateToAssetLookingAtPosition(Item, asset, null, NavigationManager);
    }

    public async Task Save()
    {
        var item = Item ?? await TagSource.CreateNew();
        Mapper.CopyToModelItem(Dto, item);
        // A missing TagId marks a tag that was never stored, so it goes through CreateTag rather
        // than SaveTag.
        if (item.TagId.HasValue == false)
            item = await TagSource.CreateTag(item);
        else
            item = await TagSource.SaveTag(item);

        ReceiveItem(item);
    }
}
