/*
 * Drives the general project edit page. A new project gets default settings plus region and
 * project group lists, while an existing one is read by its URL slug. Saving either creates the
 * project with the chosen groups and moves to its dashboard, or updates it and takes the returned
 * wrapper back onto the page. Deleting removes the project by id and returns to the projects list.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    public partial class ProjectEditGeneralPageViewModel
        : SingleEntityPageViewModelBase
    {

        private async Task InitializeNewItemAsync()
        {
            AvailableProjectGroups = await this.projectAdminSource.GetAllProjectGroups();
            Item = new ProjectEditModel()
            {
                ArchiveVolumeSize = (float)2,
                DefaultDisplayMeasurementUnit = DataTransfer.Constants.DisplayMeasurementUnit.English,
                DefaultHotspotRange = 6

            };
            // Starts empty so that Create always receives a list, even when no group was picked.
            ProjectGroupIds = new List<ProjectGroupId>();
        }


        public override async System.Threading.Tasks.Task CreateNewEntityAsync()
        {
            Regions = await projectAdminSource.GetUniqueRegions();
            await InitializeNewItemAsync();
        }

        public override async Task LoadEntityAsync()
        {
            // Only stored projects are read; a new one keeps the defaults from
            // InitializeNewItemAsync.
            if (!IsNew)
            {
                var result =
                    await projectAdminSource.ReadFromUrl(UrlSlug);

                ReceiveWrapper(result);
            }
        }

        public override async Task SaveAsync()
        {
            if (IsNew)
            {
                // Without a typed slug, one is built from Title; a typed slug also passes through
                // FromString, so both paths build it the same way.
                if (Item.UrlSlug == null)
                {
                    Item.UrlSlug = UrlSlug.FromString(Item.Title);
                }
                else
                {
                    Item.UrlSlug = UrlSlug.FromString(Item.UrlSlug.Value);
                }

                var result = await projectAdminSource.Create(Item, ProjectGroupIds);
                // The dashboard route uses the slug returned by Create, not the local one.
                NavigationManager.NavigateTo(ModelRoutes.GetProjectDashboardRoute(result.UrlSlug));
                return;
            }
            else
            {
                var result =
                    await projectAdminSource.Update(Item);

                ReceiveWrapper(result);
            }
        }

        private async Task Delete()
        {
            // Only projects with a ProjectId are deleted.
            if (Item?.ProjectId != null)
            {
                await projectAdminSource.Delete(Item.ProjectId.Value);
                NavigationManager.NavigateTo("model/projects");
            }
        }






    }
}
