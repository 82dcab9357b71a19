/*
 * Creates the default-role section of the security page with its parent page, the security service
 * and the role service, and sets the title and text of its message box from localised strings.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security
{
    public partial class DefaultRoleViewModel
    {
        public DefaultRoleViewModel(SecurityOverviewPageViewModel parent, ServiceCaller<ISecurityAdminService> securityAdminServiceProxy, ServiceCaller<IRoleAdminService> roleAdminServiceProxy)
        {
            this.parent = parent;
            this.securityAdminServiceProxy = securityAdminServiceProxy;
            this.roleAdminServiceProxy = roleAdminServiceProxy;

            DefaultRoleMessageBoxTitle = ApplicationClientStrings.DefaultRole;
            DefaultRoleMessage = ApplicationClientStrings.DefaultRoleUpdated;
        }
    }
}
