/*
 * Holds the asset edit page's state: the project, the asset source, the loaded Asset, its AssetDto
 * and the asset class lookup. LoadOrCreateEntityAsync first creates a blank asset when IsNew is
 * true, then runs CreateOrLoadEntityAsync. ReceiveItem stores an asset, maps it to the DTO and
 * sets EditableEntityId. Project and AssetSource must be set before loading, because ProjectId and
 * the page URL read the project and creation uses the source.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit
{
    public partial class AssetEditViewModel
    {
        private readonly ErrorService errorService;
        /// <summary>
        /// Stays null until Project is set; reading ProjectId or the URL before then throws.
        /// </summary>
        private Project project = null!;
        /// <summary>
        /// Starts empty; AssetClassLookup exposes this same list.
        /// </summary>
        private IList<LookupDto<AssetClassId>> assetClassLookup = new List<LookupDto<AssetClassId>>();

        public AssetEditViewModel(
            ErrorService errorService,
            NavigationManager navigationManager,
            BusyOverlayService busyOverlayService,
            PromptDialogService promptDialogService)
            : base(navigationManager, busyOverlayService, promptDialogService)
        {
            this.errorService = errorService;
        }

        public IAssetSource AssetSource { get; set; } = null!;

        public Project Project
        {
            get => project;
            set => project = value;
        }

        public ProjectId ProjectId => project.ProjectId;

        public Asset? Item { get; private set; }

        public AssetDto Dto { get; private set; } = null!;

        public bool IsDeleting { get; private set; }

        public IList<LookupDto<AssetClassId>> AssetClassLookup => assetClassLookup;

        /// <summary>
        /// A new asset has nothing saved to delete.
        /// </summary>
        public override bool CanDelete => !IsNew;

        private AssetMapper Mapper { get; } = new();

        protected override string EntityTypeDescription => ModelClientStrings.Asset;

        protected override string? EntityDisplayName => Item?.Name;

        /// <summary>
        /// Slug "site-a" with id 42 gives "model/projects/site-a/assets/42/edit".
        /// </summary>
        protected override string GeneratePageUrl() => $"model/projects/{project.UrlSlug}/assets/{EditableEntityId}/edit";

        /// <summary>
        /// Uses the asset's name, or the generic asset word when there is no item or no name.
        /// </summary>
        protected override string GetPageTitle() => EntityDisplayName ?? ModelClientStrings.Asset;

        /// <summary>
        /// Loads the asset, or starts a new one from a blank item that saving fills in.
        /// </summary>
        public async Task LoadOrCreateEntityAsync()
        {
            if (IsNew)
            {
                // The blank item is in place before CreateOrLoadEntityAsync runs.
                Item = await AssetSource.CreateNew<Asset>();
            }

            await CreateOrLoadEntityAsync();
        }

        public override Task DeleteAsync() => Delete();

        public Task SetDefaultAsset() => SetAsDefaultAsset();

        private void ReceiveItem(Asset item)
        {
            Item = item;
            Dto = Mapper.ToDto(item);
            // The integer AssetIntId is used, so the edit URL has the integer id.
            EditableEntityId = item.AssetIntId;
        }
    }
}
