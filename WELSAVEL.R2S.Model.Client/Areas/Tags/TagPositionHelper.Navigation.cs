using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Tags.Interface;
using Microsoft.AspNetCore.Components;
using ViewMode = WELSAVEL.R2S.R2SViewer.Core.ViewMode;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags
{
    public static partial class TagPositionHelper
    {
        /// <summary>
        /// Opens the asset closest to the tag, looking at the tag.
        /// </summary>
        public static Task NavigateToClosestAssetLookingAtTag(ITagCard tag, Project currentProject, ViewMode? currentViewMode, NavigationManager navigationManager) =>
            NavigateToTagLookingAtPosition(tag, currentProject, currentViewMode, navigationManager);

        /// <summary>
        /// Opens the asset, looking at the tag when there is one.
        /// </summary>
        public static Task NavigateToAssetLookingAtPosition(ITagCard? tag, TaggedAsset asset, ViewMode? currentViewMode, NavigationManager navigationManager) =>
            NavigateToTagPosition(asset, tag, currentViewMode, navigationManager);
    }
}
