/*
 * Feeds the role search page: it fetches all roles through the admin service proxy, wraps each in
 * an overview row view model, and gives the title.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;

public partial class RoleSearchPageViewModel
{
    protected override async Task<IList<RoleDto>> GetDtosFromServerAsync()
    {
        return await roleAdminServiceProxy.CallAsync(service => service.GetAllRoles());
    }

    protected override RoleOverviewViewModel AsViewModel(RoleDto dto) => new(dto);

    protected override string GetPageTitle() => ApplicationClientStrings.Roles;
}
