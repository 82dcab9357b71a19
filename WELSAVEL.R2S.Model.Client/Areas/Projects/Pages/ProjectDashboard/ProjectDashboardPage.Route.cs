namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectDashboard
{
    [Route("model/projects/{UrlSlug}/dashboard")]
    public partial class ProjectDashboardPage
    {
        /// <summary>
        /// Gets or sets the url slug of the project in the address; <see cref="ProjectLayout"/> loads the project from it
        /// </summary>
        [Parameter]
        public string UrlSlug { get; set; }
    }
}
