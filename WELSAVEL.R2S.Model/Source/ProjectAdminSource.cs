/*
 * Administers projects: creates one within the given project groups, reads it by id or URL slug,
 * updates or deletes it, reads or updates its cover image, and lists the unique regions and all
 * project groups for picking.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source
{
    public interface IProjectAdminSource
    {
        Task<ProjectEditModel> Create(ProjectEditModel model, IList<ProjectGroupId> projectGroupIds);
        Task<ProjectEditModel> Read(ProjectId projectId);
        Task<ProjectEditModel> ReadFromUrl(UrlSlug urlSlug);
        Task<ProjectEditModel> Update(ProjectEditModel model);
        Task Delete(ProjectId projectId);

        Task<ProjectCoverImage> ReadCoverImage(UrlSlug urlSlug);
        Task<ProjectCoverImage> UpdateCoverImage(ProjectCoverImage model);
        Task<IList<string>> GetUniqueRegions();
        Task<IList<ProjectGroupLookupModel>> GetAllProjectGroups();
    }
}
