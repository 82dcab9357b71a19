/*
 * Drives the asset edit page by creating a blank asset for the current project, loading an
 * existing one by id, saving edits and deleting. The form edits Dto, and SaveAsync copies it onto
 * Item through Mapper before sending it to AssetSource. ReceiveItem then takes the saved asset
 * back. Asset class lookups depend on the runtime type of Item, and IsDeleting stops any further
 * loading once a delete starts.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit
{
    public partial class AssetEditViewModel
                : SingleEntityPageViewModelBase
    {




        //create
        public override async Task CreateNewEntityAsync()
        {
            await LoadLookups();

            // A new asset starts unarchived and tied to the page's ProjectId.
            Dto = new AssetDto
            {
                IsArchived = false,
                ProjectId = ProjectId
            };

            IsDeleting = false;
        }

        private async Task Delete()
        {
            // Only an asset that already has an AssetId is deleted; otherwise nothing happens.
            if (Item != null && Item.AssetId != null)
            {
                // Set before the delete so that LoadEntityAsync returns without fetching the
                // removed asset.
                IsDeleting = true;
                await AssetSource.DeleteAsset(Item);
                NavigationManager.NavigateTo(ModelRoutes.GetAssetsRoute(Project.UrlSlug));
            }
        }


        //comes from urlbase
        public override async Task LoadEntityAsync()
        {
            // New entities have nothing stored and deleted ones are gone, so both return without
            // fetching.
            if (IsNew || IsDeleting)
                if (IsDeleting) { return; } else { return; }

            var item = await AssetSource.GetById((AssetId)EditableEntityId);
            ReceiveItem(item);
            await LoadLookups();
        }



        private async Task LoadLookups()
        {
            try
            {
                assetClassLookup = await Project.AssetClasses.GetLookupsForAssetType(Item.GetType());
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is ArgumentException argEx)
            {
                errorService.ShowError("Argument Exception", argEx.Message);
                NavigationManager.NavigateTo(ModelRoutes.GetAssetsRoute(UrlSlug));
            }
        }

        //comes from create/update button
        public override async Task SaveAsync()
        {
            var item = Item;
            Mapper.CopyToModelItem(Dto, item);

            var result = await AssetSource.SaveAsset(item);
            ReceiveItem(result);
        }


        private async Task SetAsDefaultAsset()
        {

            // Needs Dto.AssetId to be set; the reload afterwards refreshes the page with the
            // changed project state.
            await project.SetDefaultAssetAsync(Dto.AssetId.Value);
            await LoadEntityAsync();
        }
    }
}
