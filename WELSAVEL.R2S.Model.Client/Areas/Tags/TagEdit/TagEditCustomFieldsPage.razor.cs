/*
 * Edits a tag's general details, or creates a tag on the /tags/new route, where EditableEntityId
 * stays null. The page only forwards the route id, the cascaded project and the project's tags to
 * ViewModel, then asks it to load or create the entity and build its asset list. Loading, saving
 * and deleting all run through ErrorService.WithErrorHandlingAsync. Removing a position needs a
 * confirmation dialog first.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit
{
    [Route("model/projects/{UrlSlug}/tags/{EditableEntityId:int}/edit/general")]
    [Route("model/projects/{UrlSlug}/tags/new")]
    [RequireAuthentication]
    [Layout(typeof(TagEditLayout))]
    public partial class TagEditGeneralPage : ComponentBase
    {
        [Parameter]
        public int? EditableEntityId { get; set; }

        [Parameter]
        public int ProjectId { get; set; }

        [Parameter]
        public string UrlSlug { get; set; }

        [Inject]
        public ErrorService ErrorService { get; set; }

        [CascadingParameter]
        public Project CurrentProject { get; set; }         

        [Inject]
        public PromptDialogService Dialog { get; set; }

        [Parameter, EditorRequired]
        public ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; }        

        [CascadingParameter]
        public WELSAVEL.R2S.Core.Client.Components.Notification NotificationReference { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        async Task HandleValidSubmit()
        {
            // The notification sits inside the wrapped lambda after the awaited save, so it runs
            // only if TrySaveAsync finishes without throwing.
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await ViewModel.TrySaveAsync();
                NotificationReference.ShowSaveSuccessNotification();
            });
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // These assignments come before LoadOrCreateEntityAsync, so the view model already has
            // the id (null for a new tag), tag source and project when it loads.
            ViewModel.EditableEntityId = EditableEntityId;
            ViewModel.TagSource = CurrentProject.Tags;
            ViewModel.Project = CurrentProject;

            await LoadOrCreateEntityAsync();

            // The asset list is built after the entity is loaded or created.
            await ViewModel.InitializeAssetList();

            StateHasChanged();
        }

        private async Task LoadOrCreateEntityAsync()
        {
            await ErrorService.WithErrorHandlingAsync(ViewModel.LoadOrCreateEntityAsync);            
        }

        /// <summary>
        /// Clears the position only when the user answers yes; otherwise nothing changes.
        /// </summary>
        async Task HandleRemovePosition()
        {
            var result = await Dialog.ShowQuestionMessageBoxAsync(ModelClientStrings.RemovePosition, ModelClientStrings.AreYouSureYouWantToRemoveThisPosition);
            if (result)
            {
                // The position is cleared on the Dto and, when an Item is loaded, on the Item too,
                // so both copies agree. This handler calls no save, so the change stays in memory
                // until the form is submitted.
                ViewModel.Dto.Position = null;
                if (ViewModel.Item != null)
                {
                    ViewModel.Item.Position = null;
                }
                StateHasChanged();
            }
        }          

        /// <summary>
        /// Deletes through the view model with no confirmation prompt in this handler.
        /// </summary>
        protected async Task HandleOnDeleteAsync()
        {
            await ErrorService.WithErrorHandlingAsync(ViewModel.TryDeleteAsync);
        }
    }
}
