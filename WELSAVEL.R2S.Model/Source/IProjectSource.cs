using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Project lookup, title lookup and default-asset setting, where a project can be addressed
    /// either by ProjectId or by UrlSlug.
    /// </summary>
    public interface IProjectSource
    {
        /// <summary>
        /// Returns the project for a specified id
        /// </summary>
        /// <param name="projectId">The project id</param>
        /// <exception cref="ProjectNotFoundException">This exception is raised if the project id is not found</exception>
        Task<Project> GetProject(ProjectId projectId);
        /// <summary>
        /// Same lookup as the ProjectId overload, but keyed by the slug used in the project's URL.
        /// </summary>
        Task<Project> GetProject(UrlSlug urlSlug);

        /// <summary>
        /// Get the project title
        /// </summary>
        /// <param name="projectId">The id of the project</param>
        Task<string> GetProjectTitle(ProjectId projectId);
        /// <summary>
        /// Slug-keyed counterpart of GetProjectTitle.
        /// </summary>
        Task<string> GetProjectTitleFromUrl(UrlSlug urlSlug);

        /// <summary>
        /// Sets the asset that is used to identify the project in the list of projects
        /// </summary>
        /// <param name="projectId">The Id of the project</param>
        /// <param name="assetId">The id of the asset to set to be the default asset</param>
        Task SetDefaultAsset(ProjectId projectId, AssetId assetId);
    }
}
