/*
 * Feeds the project group search page: it fetches all project groups through the admin service
 * proxy, turns each into an overview row view model, and gives the page title.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public partial class ProjectGroupSearchPageViewModel
{
    protected override async Task<IList<ProjectGroupSearchDto>> GetDtosFromServerAsync()
    {
        return await projectGroupAdminServiceProxy.CallAsync(service => service.GetAllProjectGroups());
    }

    protected override ProjectGroupOverviewViewModel AsViewModel(ProjectGroupSearchDto dto) => new(dto);

    protected override string GetPageTitle() => ApplicationClientStrings.ProjectGroups;
}
