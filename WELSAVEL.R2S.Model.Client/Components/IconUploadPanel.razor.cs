/*
 * Validates and handles a single icon upload for the current project through a Telerik upload
 * control. On initialisation it loads the references of the project's existing tag icons. When a
 * file is selected, OnUpload rejects it if no file, more than one file, a bad extension or an
 * oversized file is chosen, and otherwise takes ResourceName from the file name. When the server
 * accepts the file, OnSuccess turns away names already in use, shows a success notification,
 * refreshes and selects the new icon, and then raises OnCompleted. Failures are reported to the
 * user in PromptDialogService error message boxes.
 */
using Codify.Common.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class IconUploadPanel : ComponentBase
    {
        #region Private Fields

        private string iconUploadUri;
        private Notification notificationReference;
        private List<string> iconResourceNames;
        private List<string> allowedFileExtensions;
        private EventCallback onCompleted;
        private Project currentProject;
        private IConfiguration configuration;
        private IconSettings iconSettings;
        private PromptDialogService promptDialogService;
        private bool hasFileBeenUploaded;
        private TelerikUpload iconUploader;
        private bool canEnterFileName;
        private string uploadName;
        private IStringLocalizer<ModelClientStrings> loc;
        #endregion Private Fields

        #region Parameters
        /// <summary>
        /// Gets or sets the name of the resource to be displayed.
        /// </summary>
        [Parameter]
        public string ResourceName { get; set; }

        /// <summary>
        /// Gets or sets a reference to a shared Notification component used to display notification feedback to users.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public Notification NotificationReference { get; set; }

        /// <summary>
        /// Gets or sets the collection of resource names associated with project icons.
        /// </summary>
        [Parameter]
        public List<string> IconResourceNames { get; set; }

        /// <summary>
        /// Gets or sets the list of file extensions allowed for uploads.
        /// </summary>
        [Parameter]
        public List<string> AllowedFileExtensions { get; set; }

        /// <summary>
        /// Gets or sets the callback to invoke when an upload has completed.
        /// </summary>
        [Parameter]
        public EventCallback OnCompleted { get; set; }

        /// <summary>
        /// Gets or sets the current project.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public Project CurrentProject { get; set; }

        /// <summary>
        /// Gets or sets the configuration used to control this instance.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the settings for configuring icon behavior.
        /// </summary>
        [Inject]
        public IconSettings IconSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog service used to display prompt dialogs to the user.
        /// </summary>
        [Inject]
        protected PromptDialogService PromptDialogService { get; set; }
        #endregion

        #region Public Fields
        public bool HasFileBeenUploaded { get; set; }

        /// <summary>
        /// Read from IconSettings on every access, in bytes, so a change to the injected settings
        /// takes effect without re-rendering.
        /// </summary>
        public int MaxFileSize => IconSettings.MaxUploadSizeBytes;

        public TelerikUpload IconUploader { get; set; }

        public bool CanEnterFileName { get; set; }

        public string UploadName { get; set; }
        #endregion

        #region Inject
        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }
        #endregion

        #region Lifecycle Methods
        protected override async Task OnInitializedAsync()
        {
            // Replaces any IconResourceNames the parent passed in with the references of the
            // project's tag icons, found by the project's ResourceId; this list is later used to
            // detect duplicate names.
            var icons = await CurrentProject.Icons.GetAllTagIcons(CurrentProject.ResourceId);
            IconResourceNames = icons.Select(icon => icon.Reference).ToList();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The checks run in order: no files, several files, wrong extension, then size. Setting
        /// IsCancelled stops the Telerik control from sending the selection, so only a file that
        /// passes every check reaches OnSuccess or OnError.
        /// </summary>
        public async Task OnUpload(UploadSelectEventArgs args)
        {
            if (args.Files == null || args.Files?.Count < 1)
            {
                await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadNoFilesSelected));
                args.IsCancelled = true;
                return;
            }

            // A multi-file selection is cancelled as a whole rather than uploading only the first
            // file.
            if (args.Files.Count > 1)
            {
                await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadMultipleFilesSelected));
                args.IsCancelled = true;
            }
            else
            {
                var file = args.Files.First();

                // InvalidExtension and InvalidMaxFileSize are flags the Telerik upload sets on the
                // selected file.
                if (file.InvalidExtension)
                {
                    DisplayInvalidIconNotification(ModelClientStrings.IconUploadWrongFileExtension);
                    await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadWrongFileExtension));
                    args.IsCancelled = true;
                }

                else if (file.InvalidMaxFileSize)
                {
                    await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadFileTooLarge, GetMaxFileSizeString()));
                    args.IsCancelled = true;
                }
                else
                {
                    // Drops only the last extension and turns spaces into underscores, for example
                    // "My Icon.svg" becomes "My_Icon" and "a.b.svg" becomes "a.b".
                    string withoutExtension = Path.GetFileNameWithoutExtension(file.Name).Replace(" ", "_");
                    ResourceName = withoutExtension;
                    // These flags record that a valid file was chosen and allow the name to be
                    // edited before the upload succeeds.
                    HasFileBeenUploaded = true;
                    CanEnterFileName = true;
                }
            }
        }

        public async Task OnError(UploadErrorEventArgs args)
        {
            // The message is built from the current ResourceName and the server's response text.
            await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadError, ResourceName, args.Request.ResponseText));
        }

        public async Task OnSuccess(UploadSuccessEventArgs args)
        {
            // Normalises ResourceName again, so a name that still contains a dot loses its last
            // segment: "icon.v2" becomes "icon".
            var name = Path.GetFileNameWithoutExtension(ResourceName).Replace(" ", "_");

            // List.Contains compares case-sensitively, so "Logo" and "logo" count as different
            // names. On a duplicate the method returns early, and neither the notification nor
            // OnCompleted runs.
            if (IconResourceNames.Contains(name))
            {
                await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.IconUploadError, string.Format(ModelClientStrings.IconUploadError, name, args.Request.ResponseText));
                return;
            }

            // CloseAfter is in milliseconds, so the notification closes after five seconds.
            NotificationReference.Show(new NotificationModel
            {
                Text = string.Format(ModelClientStrings.IconUploadSuccess, ResourceName),
                ThemeColor = "success",
                CloseAfter = 5000
            });

            await SelectUploadedIcon(name);

            // Raised only after SelectUploadedIcon has set ResourceName, so the parent sees the
            // newly selected icon.
            await OnCompleted.InvokeAsync();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Refreshes the icon names first, then strips a trailing ".svg" and replaces spaces before
        /// storing the result in ResourceName. For example, "my logo.svg" becomes "my_logo". The
        /// ".svg" match is case-sensitive, so "logo.SVG" keeps its extension. A null icon leaves
        /// ResourceName unchanged.
        /// </summary>
        private async Task SelectUploadedIcon(string icon)
        {
            await GetIconResourceNames();

            if (icon != null)
            {
                if (icon.EndsWith(".svg"))
                    icon = Path.GetFileNameWithoutExtension(icon);

                if (icon.Contains(" "))
                    icon = icon.Replace(" ", "_");

                ResourceName = icon;
            }
        }
        #endregion
    }
}
