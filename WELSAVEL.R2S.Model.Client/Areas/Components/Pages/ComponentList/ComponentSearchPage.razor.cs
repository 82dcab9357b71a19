/*
 * A Blazor page that lists a project's components, with editing, deletion and model upload. It is
 * open only to users with ManageComponents. On load it hands the cascaded project and its
 * component source to the view model, builds breadcrumbs, reads upload limits and then searches. A
 * successful upload shows a notice, turns the file name into a resource name, refreshes the list
 * and recomputes the project's cached bounding box. Deletion runs only after the user confirms it
 * in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList
{
    [Route("model/projects/{UrlSlug}/integrate/components")]
    [RequireAuthentication(Permission = Permission.ManageComponents)]
    [Layout(typeof(IntegrateLayout))]
    public partial class ComponentSearchPage : ComponentBase
    {
        private ComponentEditDialog ComponentEditDialog { get; set; }
        private ConfirmDeletionDialog ConfirmDeletionDialog { get; set; }

        [Inject] public ComponentSearchViewModel ViewModel { get; set; }
        [Inject] 
        public ErrorService ErrorService { get; set; }

        [Inject]
        protected AccessTokenWrapper AccessTokenWrapper { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [CascadingParameter] public Project CurrentProject { get; set; }

        [Parameter] public string UrlSlug { get; set; }

        [Parameter] public string ResourceName { get; set; }
        
        public Notification NotificationReference { get; set; }

        private IList<BreadcrumbItem> BreadcrumbItems { get; set; }

        private TelerikUpload ImportComponent { get; set; }

        public List<string> AllowedFileExtensions { get; set; }

        /// <summary>
        /// This is rebuilt on every read, so it always uses the ResourceId of the project currently
        /// cascaded in.
        /// </summary>
        public string FileUploadUrl => $"api/model/projects/{CurrentProject.ResourceId}/components/upload";

        public List<string> ComponentResourceNames { get; set; }

        public int MaxFileSize { get; set; }

        [Inject]
        private FeaturesSettings FeaturesSettings { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Components and Project must be set before any search, because the view model reads
            // the source and permissions from them.
            ViewModel.Components = CurrentProject.Components;
            ViewModel.Project = CurrentProject;
            BuildBreadcrumbs();
            await GetSettings();
            await SearchAsync();
        }

        private async Task ComponentEdit(ComponentOverviewViewModel component)
        {
            await ComponentEditDialog.ShowAsync(component.ComponentId);
        }

        private async Task ComponentDelete(ComponentOverviewViewModel component)
        {
            // Deleting, searching again and re-rendering all happen only in this callback, so
            // nothing changes if the user cancels. The dialog calls the callback, so
            // StateHasChanged asks this page to re-render itself.
            await ConfirmDeletionDialog.ShowConfirmationDialog(component.DisplayName, async () =>
            {
                await CurrentProject.Components.DeleteComponent(component.ComponentId);
                await ViewModel.SearchAsync();
                StateHasChanged();
            });
        }

        private async Task GetComponentResourceNames()
        {
            var components = await CurrentProject.Components.GetByProjectId(CurrentProject.ProjectId);
            // Each call replaces the list with a fresh query of the project's components.
            ComponentResourceNames = components.Select(component => component.ResourceName).ToList();
        }

        private async Task GetSettings()
        {
            var fileSettings = await CurrentProject.Components.GetSettings();
            AllowedFileExtensions = fileSettings.SupportedFileExtensions.ToList();

            // Settings give bare extensions, so each one gets a leading dot added. For example,
            // "glb" becomes ".glb".
            for (var i = 0; i < AllowedFileExtensions.Count; i++)
            {
                AllowedFileExtensions[i] = "." + AllowedFileExtensions[i];
            }
            
            MaxFileSize = fileSettings.MaximumFileSizeInBytes;
        }


        private async Task ImportSuccess(UploadSuccessEventArgs args)
        {
            // Only the first uploaded file's name is used. The notice closes after 5000 ms.
            NotificationReference.Show(new NotificationModel()
            {
                Text =   string.Format(WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings.ComponentUploadSuccess,args.Files.First().Name),
                ThemeColor = ThemeColor.Success,
                CloseAfter = 5000
            });
            
            await SelectUploadedComponent(args.Files.First().Name);
            // This runs after the list refresh, so the bounding box covers the newly added
            // component.
            await CurrentProject.UpdateCachedBoundingBox();
        }

        private async Task Refresh()
        {
            await GetComponentResourceNames();
            
            await ViewModel.SearchAsync();
        }

        /// <summary>
        /// Turns an uploaded file name into a resource name and selects it. For example, "Pump
        /// House.glb" loses its extension to give "Pump House", and the space is then replaced to
        /// give "Pump_House". A null name still reloads the resource names but selects nothing.
        /// </summary>
        private async Task SelectUploadedComponent(string component)
        {
            await GetComponentResourceNames();
                
            if (component != null)
            {
                // EndsWith here is case-sensitive, so a name ending in ".GLB" keeps its extension.
                if (component.EndsWith(".fbx") || component.EndsWith(".glb") || component.EndsWith(".gltf"))
                {
                    component = System.IO.Path.GetFileNameWithoutExtension(component);
                }
                    
                if (component.Contains(" "))
                {
                    component = component.Replace(" ", "_");
                }

                ResourceName = component;
                await Refresh();
            }
        }
    }
}
