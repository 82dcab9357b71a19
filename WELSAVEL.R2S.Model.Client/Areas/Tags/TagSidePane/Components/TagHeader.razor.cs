/*
 * Lets a permitted user rename a tag or edit its description in place. Each Start method copies
 * the saved value into Name or Description, turns on its editing flag, re-renders, then waits
 * briefly for the editor reference so it can focus it. Each Save method leaves edit mode, sends
 * the value through the project's tag collection, and only after that call returns copies it onto
 * CurrentTag. Both the success path and the error callback clear IsSaving.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagHeader : ComponentBase
    {
        #region Injections

        [Inject]
        private ErrorService ErrorService { get; set; } = default!;

        [Inject]
        public SecurityContext Security { get; set; } = default!;

        [Inject]
        protected PromptDialogService PromptDialogService { get; set; } = default!;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

        #endregion Injections

        #region Parameters

        [Parameter]
        public Tag CurrentTag { get; set; } = default!;

        [Parameter]
        public TagDataset TagDataset { get; set; } = default!;

        [Parameter]
        public TagDatasetSettings TagDatasetSettings { get; set; } = default!;

        [Parameter]
        public ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = default!;

        [Parameter]
        public Guid ProjectId { get; set; }

        #endregion Parameters

        #region State

        /// <summary>
        /// The user needs the ManageTags permission and both dataset settings must allow editing.
        /// When this is false, both Start methods return at once, so edit mode is never entered.
        /// </summary>
        public bool CanEdit => Security.HasPermission(WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageTags) && TagDatasetSettings.CanEditTags && TagDatasetSettings.CanEditNameAndDescription;
        public bool IsSaving { get; set; }
        public bool IsEditingTagName { get; set; }
        public bool IsEditingTagDescription { get; set; }

        /// <summary>
        /// These are working copies bound to the editors. They match CurrentTag only after a save
        /// succeeds.
        /// </summary>
        public string Name { get; set; } = default!;
        public string Description { get; set; } = default!;

        /// <summary>
        /// These component references stay null until the editor has rendered. The Start methods
        /// poll for them before focusing.
        /// </summary>
        public TelerikTextBox TagNameTextBox { get; set; } = default!;
        public TelerikTextArea TagDescriptionTextArea { get; set; } = default!;

        #endregion
        #region CascadingParameters

        [CascadingParameter]
        public virtual WELSAVEL.R2S.Model.Project CurrentProject { get; set; } = default!;

        #endregion CascadingParameters

        #region Methods

        public async Task SaveName()
        {
            // An empty or whitespace-only name is rejected. Reopening with reset false keeps the
            // user's text rather than restoring the saved name.
            if (string.IsNullOrWhiteSpace(Name))
            {
                await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.Error, ModelClientStrings.NameCannotBeEmpty);
                await StartNameEdit(false);
                return;
            }
            // A 251-character name fails this check, while a 250-character name passes.
            if (Name.Length > 250)
            {
                await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.Error, ModelClientStrings.NameCannotBeTooLong);
                await StartNameEdit(false);
                return;
            }

            IsSaving = true;
            // CurrentTag.Name is set only after SetName returns, so a failed call leaves the tag's
            // old name in place.
            EndNameEdit();
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await CurrentProject.Tags.SetName(CurrentTag.TagId!.Value, Name);
                CurrentTag.Name = Name;
                IsSaving = false;
            }, ex => IsSaving = false);
        }

        public async Task StartNameEdit(bool reset = true)
        {
            if (!CanEdit)
            {
                return;
            }
            if (reset)
            {
                Name = CurrentTag.Name;
            }
            IsEditingTagName = true;
            // The re-render lets the editor appear so its reference can be captured.
            await InvokeAsync(() => StateHasChanged());

            var delayCount = 0;
            // The wait is at most ten 100 ms steps, about one second. If the reference is still
            // null after that, editing stays on but focus is not set.
            while ((TagNameTextBox == null) && delayCount < 10)
            {
                await Task.Delay(100);
                delayCount++;
            }

            if (TagNameTextBox != null)
            {
                await TagNameTextBox.FocusAsync();
            }
        }

        public void EndNameEdit()
        {
            IsEditingTagName = false;
        }

        public async Task SaveDescription()
        {
            // Unlike SaveName, there is no empty or length check here, so an empty description is
            // sent as is.
            IsSaving = true;
            EndDescriptionEdit();
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await CurrentProject.Tags.SetDescription(CurrentTag.TagId!.Value, Description);
                CurrentTag.Description = Description;
                IsSaving = false;
            }, ex => IsSaving = false);
        }

        public async Task StartDescriptionEdit(bool reset = true)
        {
            if (!CanEdit)
            {
                return;
            }
            if (reset)
            {
                Description = CurrentTag.Description;
            }
            IsEditingTagDescription = true;
            await InvokeAsync(() => StateHasChanged());

            var delayCount = 0;
            while ((TagDescriptionTextArea == null) && delayCount < 10)
            {
                await Task.Delay(100);
                delayCount++;
            }

            if (TagDescriptionTextArea != null)
            {
                await TagDescriptionTextArea.FocusAsync();
            }
        }

        public void EndDescriptionEdit()
        {
            IsEditingTagDescription = false;
        }


        /// <summary>
        /// Enter saves with validation, and Escape leaves edit mode without saving. The typed Name
        /// remains until the next StartNameEdit resets it.
        /// </summary>
        public async Task Keyup(KeyboardEventArgs eventArgs)
        {
            if (eventArgs.Key == "Enter")
            {
                await SaveName();
            }
            else if (eventArgs.Key == "Escape")
            {
                EndNameEdit();
            }
        }

        #endregion
    }
}
