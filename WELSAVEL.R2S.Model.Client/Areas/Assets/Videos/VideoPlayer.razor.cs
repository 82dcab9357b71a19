/*
 * A modal video viewer that a parent opens for a given asset. Open shows the window at once with a
 * generic title and loading turned on. If an id was given, GetAsset then fetches the asset from
 * the current project. Once the asset is found, the title gains the asset's name and VideoSource
 * points at the server's document endpoint for that asset. Each state change is rendered through
 * InvokeAsync(StateHasChanged), so Open can be called from outside the component's own event
 * handling.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets.Videos
{
    public partial class VideoPlayer : ComponentBase
    {
        private string? modalTitle;

        public bool IsVisible
        {
            get;
            private set;
        }

        public bool IsLoading
        {
            get;
            private set;
        }

        public Asset? Asset
        {
            get;
            private set;
        }

        [CascadingParameter]
        public Project CurrentProject { get; set; }

        public string? VideoSource
        {
            get;
            private set;
        }

        [Inject]
        public ServerSettings ServerSettings
        {
            get;
            set;
        }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc
        {
            get;
            set;
        }

        private async Task GetAsset(AssetId assetId)
        {
            IsLoading = true;

            try
            {
                // The finally block clears IsLoading even when GetById throws. The exception still
                // propagates out to Open's caller.
                Asset = await (CurrentProject.Assets.GetById(assetId));
            }
            finally
            {
                IsLoading = false;
            }

            // This render comes before the null check, so the loading state clears even when no
            // asset is found. In that case the title stays generic.
            await InvokeAsync(StateHasChanged);

            if (Asset != null)
            {
                modalTitle = $"{Loc["VideoAssetViewerWindowTitle"]}: {Asset.Name}";
                // With ProjectResourceId 7 and ResourceId 42, this gives
                // "{ServerUrl}api/model/projects/7/asset-document/42". No separator is inserted,
                // so ServerUrl must end with a slash.
                VideoSource = $"{ServerSettings.ServerUrl}api/model/projects/{Asset.ProjectResourceId}/asset-document/{Asset.ResourceId}";
                await InvokeAsync(StateHasChanged);
            }
        }

        public async Task Open(AssetId? assetId)
        {
            // The title is reset on every open, so a previous asset's name is not shown while the
            // new one loads.
            modalTitle = Loc["VideoAssetViewerWindowTitle"];
            IsVisible = true;
            IsLoading = true;
            await InvokeAsync(StateHasChanged);

            if (assetId == null)
            {
                IsLoading = false;
            }
            else
            {
                await GetAsset(assetId.Value);
            }
        }
    }
}
