using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Information about all projects that a user has access to
    /// </summary>
    public interface IProjectInfoSource
    {
        /// <summary>
        /// Returns back all projects
        /// </summary>
        Task<IList<ProjectInfo>> FindAll();
    }
}
