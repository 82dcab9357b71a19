using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class IconUploadPanel
    {
        /// <summary>
        /// Shows why the chosen file cannot be used as an icon.
        /// </summary>
        private void DisplayInvalidIconNotification(string message)
        {
            // Shows nothing when no notification reference is set. Closes itself after 5000 ms.
            NotificationReference?.Show(new NotificationModel
            {
                Text = message,
                ThemeColor = "error",
                CloseAfter = 5000
            });
        }

        /// <summary>
        /// The largest file size allowed, written for the user.
        /// </summary>
        private string GetMaxFileSizeString() =>
            MaxFileSize >= 1024 * 1024 ? $"{MaxFileSize / (1024d * 1024):0.#}MB" : $"{MaxFileSize / 1024d:0.#}KB";

        /// <summary>
        /// Reloads the resource names of the tag icons of the current project.
        /// </summary>
        private async Task GetIconResourceNames()
        {
            var icons = await CurrentProject.Icons.GetAllTagIcons(CurrentProject.ResourceId);
            // This reload takes each icon's ResourceName, while OnInitializedAsync fills the same
            // list from Reference.
            IconResourceNames = icons.Select(icon => icon.ResourceName).ToList();
        }
    }
}
