/*
 * Links the allowed-domains section to its security overview page and to the security admin
 * service it uses.
 */
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;

public partial class AllowedDomainsViewModel
{
    public AllowedDomainsViewModel(SecurityOverviewPageViewModel parent, ServiceCaller<ISecurityAdminService> securityAdminServiceProxy)
    {
        this.parent = parent;
        this.securityAdminServiceProxy = securityAdminServiceProxy;
    }
}
