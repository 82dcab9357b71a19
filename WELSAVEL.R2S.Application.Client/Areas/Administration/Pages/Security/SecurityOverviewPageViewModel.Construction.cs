/*
 * Builds the security settings page and its two sections, allowed domains and default role,
 * handing each section this page as parent together with the shared service proxies. ReceiveItem
 * pushes one settings object into the page and both sections and derives each section's on/off
 * switch from the data.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;

public partial class SecurityOverviewPageViewModel
{
    public SecurityOverviewPageViewModel(ServiceCaller<ISecurityAdminService> securityAdminServiceProxy, ServiceCaller<IRoleAdminService> roleAdminServiceProxy)
    {
        this.securityAdminServiceProxy = securityAdminServiceProxy;
        this.roleAdminServiceProxy = roleAdminServiceProxy;
        this.allowedDomainsViewModel = new AllowedDomainsViewModel(this, securityAdminServiceProxy);
        this.defaultRoleViewModel = new DefaultRoleViewModel(this, securityAdminServiceProxy, roleAdminServiceProxy);

        RefreshPageTitle();
    }

    /// <summary>
    /// Shows the server's security settings, as loaded or as saved, in both sections of the page.
    /// </summary>
    public void ReceiveItem(SecurityDto securityDto)
    {
        SecuritySettings = securityDto;
        Item = securityDto;

        this.allowedDomainsViewModel.Item = securityDto;
        this.allowedDomainsViewModel.AllowedDomainsString = securityDto.AllowedDomains;
        // The domain restriction shows as on only when the domain text has non-whitespace content;
        // for example, "  " turns it off.
        this.allowedDomainsViewModel.IsAllowedEmailAdressDomainsEnabled = !string.IsNullOrWhiteSpace(securityDto.AllowedDomains);

        this.defaultRoleViewModel.Item = securityDto;
        this.defaultRoleViewModel.DefaultRoleIntId = securityDto.DefaultRoleId?.Value;
        // The default role shows as on exactly when the settings name a role id.
        this.defaultRoleViewModel.IsDefaultRoleEnabled = securityDto.DefaultRoleId is not null;
    }

    protected override string GetPageTitle() => ApplicationClientStrings.SecuritySettings;
}
