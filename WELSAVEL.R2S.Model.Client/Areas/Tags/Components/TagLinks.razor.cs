/*
 * Shows the links of one tag, split into linked tasks and other linked items, and lets the user
 * delete a link or navigate from a linked tag. Whenever parameters arrive with a project and a
 * TagId different from the last one, it calls Initialise and runs the view model's search through
 * ErrorService, with IsLoading set while the search runs. Deleting asks for confirmation, deletes
 * the connection through the project, then searches again so the list updates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Interface;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public partial class TagLinks : ComponentBase
    {
        [Inject] public NavigationManager NavigationManager { get; set; } = null!;

        /// <summary>
        /// Cascaded from a parent, and no search runs while it is null.
        /// </summary>
        [CascadingParameter] public Project CurrentProject { get; set; } = null!;

        [Parameter, EditorRequired] public TagId TagId { get; set; }

        [Parameter, EditorRequired] public bool CanEdit { get; set; }

        [Parameter, EditorRequired] public bool IsCompactMode { get; set; }

        [Parameter] public WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer? Viewer { get; set; }

        [Inject] public PromptDialogService PromptDialogService { get; set; } = null!;
        [Inject] public SecurityContext Security { get; set; } = null!;
        [Inject] public ErrorService ErrorService { get; set; } = null!;
        [Inject] public TagLinksViewModel ViewModel { get; set; } = null!;

        [Parameter] public EventCallback<TagId?> ChangeTag { get; set; }

        /// <summary>
        /// Last TagId searched for, so re-renders with an unchanged TagId do not repeat the search.
        /// </summary>
        private TagId oldTagId;

        public bool IsLoading { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Run a search if the TagId changes
            if (CurrentProject != null)
            {
                if (!oldTagId.Equals(TagId))
                {
                    // Recorded before awaiting the search, so a parameter update with the same
                    // TagId during the search does not start a second one.
                    oldTagId = TagId;
                    Initialise();
                    await SearchAsync();
                }
            }
        }

        private async Task SearchAsync()
        {
            IsLoading = true;
            await ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);
            IsLoading = false;
        }

        public async Task Refresh()
        {
            await SearchAsync();
        }

        /// <summary>
        /// Expression-bodied, so each read filters the current ViewModel.Collection and reflects
        /// the latest search; every connection whose ObjectType is not Task lands here.
        /// </summary>
        private IEnumerable<TagConnectionInfo> LinkedTags => ViewModel.Collection.Filter((info) => info.ObjectType != ObjectType.Task);
        private IEnumerable<TagConnectionInfo> LinkedTasks => ViewModel.Collection.Filter((info) => info.ObjectType == ObjectType.Task);

        [Inject] private FeaturesSettings FeaturesSettings { get; set; } = null!;
        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

        private async Task OnChildTagClicked(ITagCard tag)
        {
            // Viewer is optional, so a null viewer or view passes a null view mode to the helper.
            await TagPositionHelper.NavigateToClosestAssetLookingAtTag(tag, CurrentProject, Viewer?.View?.ViewMode, NavigationManager);
        }

        public async Task<bool> ConfirmDeleteAsync(TagConnectionInfo info)
        {
            // Appends the link name, or the localized fallback when Name is null, followed by a
            // question mark.
            return await PromptDialogService.ShowQuestionMessageBoxAsync(Loc[ModelClientStrings.DeleteLink],
                $"{Loc[ModelClientStrings.DeleteLinkText]} {info.Name ?? Loc[ModelClientStrings.DeleteLinkTextItemAlt]}?");
        }

        public async Task HandleDeleteLink(TagConnectionInfo info)
        {
            // Nothing is deleted unless the user confirms.
            if (await ConfirmDeleteAsync(info))
            {
                await CurrentProject.TagConnections.Delete(info.TagConnectionId!.Value);
                // Searches again so the deleted link disappears from both lists.
                await Refresh();
            }
        }
    }
}
