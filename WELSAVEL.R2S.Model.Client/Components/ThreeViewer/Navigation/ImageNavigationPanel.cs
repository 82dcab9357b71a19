/*
 * Holds the state for a Blazor panel that steps between images. It takes the shown asset as a
 * parameter and gets navigation services by injection. From the asset's kind it decides whether
 * the panel shows and whether its previous and next actions apply.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Codify.Common.Extensions;

using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.UrlHandling;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    public class ImageNavigationPanel : ComponentBase
    {
        [Parameter]
        [AllowNull]
        public Asset Asset { get; set; }

        [Inject]
        [AllowNull]
        public NavigationStack NavigationStack { get; set; }

        Asset? previousAsset;

        /// <summary>
        /// Each flag is compared with true, so a null Asset gives false rather than an error. Any
        /// one of the three image kinds is enough.
        /// </summary>
        public bool IsImageAsset => Asset?.IsSphericalImage == true || Asset?.IsImageFile == true || Asset?.IsPanoramicImage == true;

        public string ImageName => Asset.CleanName();

        public bool IsVisible => IsImageAsset && Asset != null;

        [Inject]
        [AllowNull]
        public NavigationManager NavigationManager { get; set; }

        public string? GoBackToUrl { get; set; } = null;
        public bool HasGoBackToUrl => GoBackToUrl != null;
        public bool CanGoToPreviousImage => IsImageAsset;
        public bool CanGoToNextImage => IsImageAsset;

        [Inject]
        private IStringLocalizer<ModelClientStrings>? Loc { get; set; }
    }
}
