/*
 * Handles the Telerik upload events for a single dataset icon. On file selection it rejects no
 * files, several files, a wrong extension or an oversized file by showing an error box and setting
 * IsCancelled; otherwise it proposes an icon name and enables name entry. The error handler
 * reports a failed request. The success handler reuses the FileName set at selection: it reports a
 * clash with IconResourceNames for new icons, and otherwise shows a notification and invokes
 * OnCompleted.
 */
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;

/// <summary>
/// Partial class implementing general upload panel logic.
/// </summary>
public partial class IconUploadPanel
{
    private async Task UploadInitiated(UploadSelectEventArgs args)
    {
        if (args.Files is null || args.Files.Count < 1)
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(
                Localisation.ApplicationClientStrings.IconUploadError,
                string.Format(Localisation.ApplicationClientStrings.IconUploadNoFilesSelected));
            // Cancelling stops the component from going on with this selection.
            args.IsCancelled = true;
            return;
        }

        if (args.Files?.Count > 1)
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(
                Localisation.ApplicationClientStrings.IconUploadError,
                string.Format(Localisation.ApplicationClientStrings.IconUploadMultipleFilesSelected));
            args.IsCancelled = true;
            return;
        }

        // Exactly one file remains after the two checks above.
        UploadFileInfo file = args.Files.First();

        if (file.InvalidExtension)
        {
            // A wrong extension raises both a notification and the message box.
            DisplayInvalidIconNotification(Localisation.ApplicationClientStrings.IconUploadWrongFileExtension);
            await PromptDialogService.ShowErrorMessageBoxAsync(
                Localisation.ApplicationClientStrings.IconUploadError,
                string.Format(Localisation.ApplicationClientStrings.IconUploadWrongFileExtension)
            );
            args.IsCancelled = true;
        }
        else if (file.InvalidMaxFileSize)
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(
                Localisation.ApplicationClientStrings.IconUploadError,
                string.Format(Localisation.ApplicationClientStrings.IconUploadToLarge, GetMaxFileSizeString()));
            args.IsCancelled = true;
        }
        else
        {
            // Spaces become underscores and the extension is dropped, so "my icon.png" gives
            // "my_icon".
            string initialFilename = Path.GetFileNameWithoutExtension(file.Name).Replace(" ", "_");

            // When an existing icon is being replaced, its name wins over the picked file's name.
            if (!string.IsNullOrEmpty(ExistingIconName))
            {
                FileName = Path.GetFileNameWithoutExtension(ExistingIconName).Replace(" ", "_");
            }
            else
            {
                FileName = initialFilename;
            }
            // These flags are set only on a valid selection.
            HasFileBeenUploaded = true;
            CanEnterFileName = true;
        }
    }

    private async Task UploadError(UploadErrorEventArgs args)
    {
        await PromptDialogService.ShowErrorMessageBoxAsync(
            Localisation.ApplicationClientStrings.IconUploadError,
            string.Format(Localisation.ApplicationClientStrings.IconUploadError, FileName,
                args.Request.ResponseText));
    }

    private async Task UploadSuccess(UploadSuccessEventArgs args)
    {
        var iconName = Path.GetFileNameWithoutExtension(FileName).Replace(" ", "_");
        // The duplicate check applies only to new icons. List.Contains compares case-sensitively,
        // so "Logo" does not clash with "logo".
        if (string.IsNullOrEmpty(ExistingIconName) && IconResourceNames.Contains(iconName))
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(
                Localisation.ApplicationClientStrings.IconUploadError,
                string.Format(Localisation.ApplicationClientStrings.IconUploadError, iconName,
                    args.Request.ResponseText));
        }
        else
        {
            // The notification closes itself after 5000 ms.
            NotificationReference.Show(
                new NotificationModel
                {
                    Text = string.Format(Localisation.ApplicationClientStrings.IconUploadSuccess, FileName),
                    ThemeColor = ThemeConstants.Notification.ThemeColor.Success,
                    CloseAfter = 5000
                });
            // The parent is notified only on the success path, never after the duplicate-name
            // error.
            await OnCompleted.InvokeAsync();
        }
    }
}
