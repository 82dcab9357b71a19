using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Text;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    [Layout(typeof(ProjectsLayout))]
    public partial class ProjectEditLayout : LayoutComponentBase
    {
        private RouteData routeData;
        
        /// <summary>
        /// Gets or sets the id of the project 
        /// </summary>
        public ProjectId? ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the url slug of the project
        /// </summary>
        public UrlSlug UrlSlug { get; set; }

        /// <summary>
        /// Gets or sets the title of the project
        /// </summary>
        public string ProjectTitle { get; set; }

        /// <summary>
        /// Gets the title based on the new value
        /// </summary>
        public string Title
        {
            get
            {
                // New projects have no stored title, so the localized new-project text is shown
                // and ProjectTitle stays null for them.
                return IsNew ? Loc.GetString(ModelClientStrings.ProjectEditLayout_NewTitle) : ProjectTitle;
            }
        }

        /// <summary>
        /// Gets or sets the error service.
        /// </summary>
        /// <value>The error service.</value>
        [Inject]
        private ErrorService ErrorService { get; set; }

        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        /// <value>The navigation manager.</value>
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        
        /// <summary>
        /// Gets or sets the user/project service.
        /// </summary>
        /// <value>The user/project service.</value>
        [Inject]
        private IProjectSource ProjectSource { get; set; }
        
        /// <summary>
        /// Gets or sets the localizer
        /// </summary>
        [Inject]
        IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Gets a value indicating if this is the creation of a new Project
        /// </summary>
        private bool IsNew => UrlSlug == null;

        /// <summary>
        /// Used to indicate if the page is still loading asynchronous requests
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Used to indicate if the loading of asynchronus requests has been completed
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Retrieves the details of the project based on url parameters
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            
            // Guards against starting a second load while an earlier one is still awaiting the
            // title request.
            if (!isLoading)
            {
                ProjectId = GetProjectIdFromRoute();
                UrlSlug = GetUrlSlugFromRoute();

                // A null slug marks a new project, so no title is fetched.
                if (UrlSlug != null) 
                { 
                    isLoading = true;
                    
                    await ErrorService.WithErrorHandlingAsync
                    (
                        getTask: async () =>
                        {
                            ProjectTitle = await ProjectSource.GetProjectTitleFromUrl(UrlSlug);
                        }, 
                        errorMessageCallback: ex =>
                        {
                            // Any failure fetching the title sends the user back to /model.
                            // forceLoad true makes the browser reload the app rather than route in
                            // place.
                            NavigationManager.NavigateTo("/model", true);
                        }
                    );

                    isLoading = false;
                    // Set only after the title request has returned, so a true value means
                    // ProjectTitle has been requested.
                    isLoaded = true;
                }
                else
                {
                    // There is nothing to fetch for a new project, so loading counts as finished
                    // at once.
                    isLoaded = true;
                }               
            }
        }        
    }
}
