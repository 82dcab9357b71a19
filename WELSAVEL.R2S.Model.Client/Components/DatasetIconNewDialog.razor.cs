/*
 * Drives a dialog for adding a new dataset icon. ShowAsync clears the resource name, stores the
 * existing icon names and a notification reference, and then opens the dialog under the error
 * service's error handling. UploadAsync derives a resource name from the upload panel's file name
 * and rejects empty or already-used names with error prompts. Otherwise it uploads the files and
 * saves. CancelAsync notifies the caller and closes the dialog. OnCompleted passes the chosen
 * resource name back to the parent.
 */
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using static WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Components {
    public partial class DatasetIconNewDialog {
        [Parameter]
        public EventCallback<string> OnCompleted { get; set; }
        [Inject]
        protected PromptDialogService PromptDialogService { get; set; }
        [Inject]
        protected ErrorService ErrorService { get; set; }
        [Parameter, EditorRequired]
        public Project CurrentProject { get; set; }
        public string Title { get; }

        public string Body { get; }

        public void ShowDialog() {
            Visible = true;
        }
        public bool Visible { get; set; }
        public string ResourceName { get; set; }
        private List<string> iconResourceNames { get; set; }
        public IconUploadPanel IconPanel { get; set; }
        public Notification NotificationReference { get; set; }

        public int Height { get; }
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        public async Task ShowAsync(List<string> models, Notification notificationReference) {
            ResourceName = string.Empty;
            iconResourceNames = models;
            NotificationReference = notificationReference;
            await ErrorService.WithErrorHandlingAsync(OpenDialogAsync, null);
        }

        private async Task UploadAsync() {
            if (string.IsNullOrEmpty(IconPanel.ResourceName)) {
                await PromptDialogService.ShowErrorMessageBoxAsync(IconUploadError, IconNameCannotBeEmpty);
                return;
            }
            // Strips the directory and extension and turns spaces into underscores; for example,
            // "My Icon.png" becomes "My_Icon", and that is the name checked against the existing
            // ones.
            ResourceName = Path.GetFileNameWithoutExtension(IconPanel.ResourceName).Replace(" ", "_");
            // List.Contains compares case-sensitively, so "my_icon" would not match an existing
            // "My_Icon".
            if (iconResourceNames.Contains(ResourceName)) {
                await ShowErrorDialog(ResourceName);
                return;
            }
            IconPanel.IconUploader.UploadFiles();
            await SaveAsync();
        }

        private async Task RefreshAsync() {
            await InvokeAsync(RefreshDialog);
        }

        private async Task CancelAsync() {
            // Invoked with no argument, so the parent receives null rather than a resource name.
            await OnCompleted.InvokeAsync();
            ForceClose();
        }

        private async Task SaveAsync() {
            await ErrorService.WithErrorHandlingAsync(SaveIconAsync, null);
        }

        private async Task NotifyCompletedAsync() {
            await OnCompleted.InvokeAsync(ResourceName);
        }

        private async Task ShowErrorDialog(string uploadName) {
            await PromptDialogService.ShowErrorMessageBoxAsync(IconUploadError, string.Format(IconUploadOverwriteDialogBody, uploadName));
        }
    }
}
