using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class IconUploadComponent : ComponentBase
    {
#nullable disable warnings

        /// <summary>
        /// Last ResourceName acted on; starts null, so a null ResourceName on first render never
        /// triggers a load.
        /// </summary>
        private string previousResourceName;

        /// <summary>
        /// Component Parameter - Dataset Resource Name
        /// </summary>
        [Parameter]
        public string ResourceName { get; set; }

        /// <summary>
        /// Component Parameter - Fill color of dataset
        /// </summary>
        [Parameter]
        public int FillColour { get; set; }

        [Parameter]
        public EventCallback<string> ResourceNameChanged { get; set; }

        /// <summary>
        /// Component Parameter - Current Project Id
        /// </summary>
        [Parameter]
        [EditorRequired]
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Component Parameter - Notification Reference
        /// </summary>
        [Parameter]
        [EditorRequired]
        public Notification NotificationReference { get; set; }

        /// <summary>
        /// Current DataFlow Project
        /// </summary>
        [CascadingParameter]
        public Project CurrentProject { get; set; }

        // Dependency injection start:

        /// <summary>
        /// IStringLocalizer instance for the translation of resource strings.
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        // Dependency injection end.

        /// <summary>
        /// Icon Resource Names currently created in project
        /// </summary>
        public List<string> IconResourceNames { get; set; }

        /// <summary>
        /// DatasetIconNewDialog Component
        /// </summary>
        public DatasetIconNewDialog DatasetIconNewDialog { get; set; }

        /// <summary>
        /// ProjectIcon Component
        /// </summary>
        public ProjectIcon ProjectIconComponent { get; set; }

        /// <summary>
        /// TagIcon Component
        /// </summary>
        public TagIcon TagIconComponent { get; set; }

        /// <summary>
        /// Reloads the resource names of the tag icons of the current project.
        /// </summary>
        private async Task GetIconResourceNames()
        {
            // CurrentProject is a cascading parameter and must be supplied before any reload runs.
            IList<Icon> icons = await CurrentProject.Icons.GetAllTagIcons(CurrentProject.ResourceId);
            IconResourceNames = icons.Select(icon => icon.ResourceName).ToList();
            // Needed because this also runs from the dialog-closed handler, not only during the
            // parameter lifecycle.
            StateHasChanged();
        }

        /// <summary>
        /// Applies the icon chosen in the new icon dialog once it has closed.
        /// </summary>
        private async Task OnDatasetIconNewDialogClosed()
        {
            await Task.Delay(TimeSpan.FromSeconds(1));

            if (!string.IsNullOrWhiteSpace(DatasetIconNewDialog.ResourceName))
            {
                // Re-uploading under the current name leaves ResourceName unchanged, so both icon
                // components are refreshed explicitly.
                if (ResourceName == DatasetIconNewDialog.ResourceName)
                {
                    ProjectIconComponent.RefreshIcon();
                    TagIconComponent.RefreshIcon();
                }

                ResourceName = DatasetIconNewDialog.ResourceName;
                await GetIconResourceNames();
            }

            // Raised even when the dialog returned no name, passing the unchanged ResourceName.
            if (ResourceNameChanged.HasDelegate)
            {
                await ResourceNameChanged.InvokeAsync(ResourceName);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            if (previousResourceName != ResourceName)
            {
                ResourceNameChanged.InvokeAsync(ResourceName);
                // Recorded before the await so a parameter pass arriving during the reload with
                // the same name does not start a second one.
                previousResourceName = ResourceName;
                await GetIconResourceNames();
            }
        }

        /// <summary>
        /// Opens the dialog for uploading a new icon.
        /// </summary>
        private async Task ShowDatasetIconNewDialog()
        {
            // IconResourceNames stays null until GetIconResourceNames has run once, which needs
            // ResourceName to have differed from null.
            await DatasetIconNewDialog.ShowAsync(IconResourceNames, NotificationReference);
        }

#nullable restore warnings
    }
}
