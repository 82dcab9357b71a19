using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Source.Remote;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectDashboard
{
    /// <summary>
    /// The project dashboard page
    /// </summary>
    [Layout(typeof(ProjectLayout))]
    [RequireAuthentication]
    public partial class ProjectDashboardPage : ComponentBase
    {
        #region. Cascading parameters .

        /// <summary>
        /// The current project
        /// </summary>
        [CascadingParameter]
        protected Project CurrentProject { get; set; }

        #endregion

        #region. Properties .

        /// <summary>
        /// Gets or sets the number of assets in the project
        /// </summary>
        public int AssetCount { get; private set; }

        /// <summary>
        /// Gets or sets the number of tags in the project
        /// </summary>
        public int TagCount { get; private set; }

        /// <summary>
        /// The project cover image to be used to pull the color model to use
        /// for the dashboard
        /// </summary>
        public ProjectCoverImage ProjectCoverImageModel { get; private set; }

        #region ProjectId

        /// <summary>
        /// Gets or sets the ID of the current project
        /// </summary>
        [Parameter]
        public int ProjectId { get; set; }

        #endregion

        #endregion

        #region. Localization .

        /// <summary>
        /// Localization object
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        #endregion

        #region. Methods .

        /// <summary>
        /// Loads the data for the Projects Dashboard
        /// </summary>
        protected async override Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // CurrentProject comes from the layout and may be null until loaded. Until then the
            // counts stay 0 and the cover image stays null.
            if (CurrentProject != null)
            {
                // The three reads run one after another. Every parameter set queries all of them
                // again.
                AssetCount = await CurrentProject.Assets.Count();

                TagCount = await CurrentProject.Tags.Count();

                ProjectCoverImageModel = await CurrentProject.CoverImage.Read();
            }
        }

        #endregion
    }
}
