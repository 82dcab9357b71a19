using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Codify.Types;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons
{
    public partial class DatasetIconNewDialog : ComponentBase
    {
        /// <summary>
        /// Raised when the dialog finishes; ClosedAsync and OnClosed both invoke it.
        /// </summary>
        [Parameter] public EventCallback OnCompleted { get; set; } = new();
        [Inject] protected PromptDialogService PromptDialogService { get; set; } = null!;
        public string Title
        {
            get;
        }
        public string Body
        {
            get;
        }
        public bool Visible { get; set; } = false;

        [Inject] protected ErrorService ErrorService { get; set; } = null!;
        [Inject] public DatasetIconsPageViewModel ViewModel { get; set; } = null!;

        private string ResourceName { get; set; } = null!;
        private List<string> iconResourceNames { get; set; } = null!;
        private string existingIconName { get; set; } = string.Empty;
        public IconUploadPanel IconPanel { get; set; } = null!;
        public Notification NotificationReference { get; set; } = null!;
        public int Height => 400; // Known number of vertical space available

        [Inject] private IStringLocalizer<ApplicationClientStrings> Loc {get; set;} = null!;

        /// <summary>
        /// Displays the new dialog
        /// </summary>
        /// <returns>The task to await</returns>
        public async Task DisplayNewDialog()
        {
            // InvokeAsync applies the change on the renderer's context, so this may be called from
            // outside the component.
            await InvokeAsync(() => { Visible = true; StateHasChanged(); });
        }
        /// <summary>
        /// Displays the edit dialog
        /// </summary>
        /// <returns>The task to await</returns>
        public async Task DisplayEditDialog(DatasetIconOverviewViewModel? model, List<string> models, Notification notificationReference)
        {
            // A null model opens the dialog for a new icon: the empty existingIconName is what
            // SaveAsync reads as not an existing icon.
            if (model != null)
            {
                existingIconName = model.Name;
                ResourceName = model.Name;
            }
            else
            {
                existingIconName = string.Empty;
                ResourceName = string.Empty;
            }
            // Names of all current icons; the checks below reject an upload name found here.
            iconResourceNames = models;
            NotificationReference = notificationReference;
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await InvokeAsync(() => { Visible = true; StateHasChanged(); });
            });
        }
        /// <summary>
        /// Closes the handler
        /// </summary>
        /// <returns>The task to await</returns>
        public async Task ClosedAsync()
        {
            await OnCompleted.InvokeAsync();
        }
        // Forces the close
        private async Task OnClosed()
        {
            // Notifies the parent before hiding, then clears existingIconName so the next open
            // counts as a new icon unless DisplayEditDialog sets it.
            await OnCompleted.InvokeAsync();
            ForceClose();
            existingIconName = string.Empty;
        }
        // Saves the creating
        private async Task SaveAsync()
        {
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                if (string.IsNullOrEmpty(IconPanel.FileName))
                {
                    await PromptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.IconUploadError, ApplicationClientStrings.IconNameCannotBeEmpty);
                }
                else
                {
                    // File name without extension, spaces turned into underscores, e.g. "My
                    // Icon.png" becomes "My_Icon".
                    var uploadName = Path.GetFileNameWithoutExtension(IconPanel.FileName).Replace(" ", "_");
                    var isExistingIcon = !string.IsNullOrWhiteSpace(existingIconName);
                    // The checks run in order and stop at the first that returns true.
                    // RenameOnlyError also returns true on success, after saving the rename
                    // itself.
                    if (await ReplaceIconImageOnlyError(uploadName, isExistingIcon))
                    {
                        // Display error but do no save the image changes
                        return;
                    }
                    // Check if name exists as a resource already
                    else if (await RenameOnlyError(uploadName, isExistingIcon))
                    {
                        return;
                    }
                    // Check if both are being replaced at the same time
                    else if (await NewIconAndNewNameError(uploadName, isExistingIcon))
                    {
                        return;
                    }
                    else
                    {
                        // Upload the image
                        IconPanel.IconUploader.UploadFiles();
                        // Save the new icon
                        await ClosedAsync();
                        // Cleanup old image resource named used
                        if (!string.IsNullOrEmpty(IconPanel.ExistingIconName) && IconPanel.ExistingIconName != uploadName)
                        {
                            // Renames only when the panel held a different name; an unchanged name
                            // needs no rename.
                            await ViewModel.RenameDatasetIconAsync(IconPanel.ExistingIconName, uploadName);
                        }
                    }
                    // Save the outcome. This is for none error inducing operations listed in the above.
                    await ClosedAsync();
                }
            });
        }
        // Inner replace only error check
        private async Task<bool> ReplaceIconImageOnlyError(string uploadName, bool isExistingIcon)
        {
            // Applies only to a new icon: rejects a name that an icon already has.
            if (!isExistingIcon)
            {
                // Check if it exists as a resource name exactly
                if (iconResourceNames.Contains(uploadName))
                {
                    await ShowErrorDialog(uploadName);
                    return true;
                }
            }
            return false;

        }
        // Inner rename only error check
        private async Task<bool> RenameOnlyError(string uploadName, bool isExistingIcon)
        {
            // Applies when editing an existing icon with no new file. Any name already in the list
            // is rejected.
            if (isExistingIcon && !IconPanel.HasFileBeenUploaded)
            {
                // Check if it exists as a resource name exactly
                if (iconResourceNames.Contains(uploadName))
                {
                    await ShowErrorDialog(uploadName);
                    return true;
                }
                // On success this renames, closes and notifies here, then returns true so
                // SaveAsync stops.
                await ViewModel.RenameDatasetIconAsync(IconPanel.ExistingIconName, uploadName);
                // Save any changes in case not having to wait for an upload
                await OnClosed();
                // Display success message
                NotificationReference.Show(new NotificationModel
                {
                    Text = string.Format(ApplicationClientStrings.IconUploadSuccessful, uploadName),
                    ThemeColor = "success",
                    CloseAfter = 5000
                });
                return true;
            }
            return false;
        }
        // Inner new icon and rename only error check
        private async Task<bool> NewIconAndNewNameError(string uploadName, bool isExistingIcon)
        {
            // An existing icon with a new file and a changed name fails only when that name is
            // taken; keeping the same name passes.
            if (isExistingIcon && IconPanel.HasFileBeenUploaded && existingIconName != uploadName && iconResourceNames.Contains(uploadName))
            {
                await ShowErrorDialog(uploadName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the dialog
        /// </summary>
        public void ForceClose()
        {
            // Only hides the dialog; OnCompleted is not raised.
            Visible = false;
        }
        // Shows a generic error dialog
        private async Task ShowErrorDialog(string uploadName)
        {
            // The message names the clashing icon.
            await PromptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.IconUploadError, string.Format(ApplicationClientStrings.IconUploadOverwriteDialogBody, uploadName));
        }
    }
}
