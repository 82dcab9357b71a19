/*
 * Defines the administration security page, routed at admin/security and marked with
 * RequireAuthentication for the ManageServerSecuritySettings permission, and the view model behind
 * it. On initialisation the page builds admin breadcrumbs from the view model title and then calls
 * LoadData. The view model fetches all security records through the security admin service caller,
 * takes the single one and passes it to ReceiveItem. It then has its DefaultRoleViewModel load the
 * available roles. It also holds the allowed domains and default role child view models and
 * exposes both service callers internally.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using Microsoft.AspNetCore.Components;
using Domain = WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using Microsoft.Extensions.Localization;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using System.Linq.Expressions;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;

[Route("admin/security")]
[RequireAuthentication(Permission = Domain.Permission.ManageServerSecuritySettings)]
[Layout(typeof(AdministrationLayout))]
public partial class SecurityOverviewPage : ComponentBase
{
    #region Services

    /// <summary>
    /// Resolved from dependency injection, so the page works on whatever instance the container
    /// supplies for its registered lifetime.
    /// </summary>
    [Inject]
    public SecurityOverviewPageViewModel ViewModel { get; set; }

    #endregion

    #region Properties

    private IList<BreadcrumbItem> BreadcrumbItems { get; set; }

    #endregion

    #region Messages

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // Breadcrumbs are set before LoadData is awaited, so a render that happens while data is
        // still loading already has them.
        await base.OnInitializedAsync();

        //Setup Breadcrumb
        this.BreadcrumbItems = AdminBreadcrumbHelper
            .GetAdminBreadcrumbs(this.ViewModel.Title);



        //Load Data
        await ViewModel.LoadData();
    }
}

public partial class SecurityOverviewPageViewModel: PageViewModelBase
{
    #region Data Members

    private readonly AllowedDomainsViewModel allowedDomainsViewModel;
    private readonly DefaultRoleViewModel defaultRoleViewModel;

    private readonly ServiceCaller<ISecurityAdminService> securityAdminServiceProxy;
    private readonly ServiceCaller<IRoleAdminService> roleAdminServiceProxy;

    private SecurityDto securitySettings;

    private SecurityDto item;

    #endregion

    #region Properties

    internal AllowedDomainsViewModel AllowedDomainsViewModel => this.allowedDomainsViewModel;

    internal DefaultRoleViewModel DefaultRoleViewModel => this.defaultRoleViewModel;

    internal ServiceCaller<ISecurityAdminService> SecurityAdminServiceProxy => this.securityAdminServiceProxy;

    internal ServiceCaller<IRoleAdminService> RoleAdminServiceProxy => this.roleAdminServiceProxy;

    public SecurityDto SecuritySettings { get => securitySettings; private set => securitySettings = value; }


    [MustBeValid]
    public SecurityDto Item { get => item; set => item = value; }


    #endregion

    #region Load Methods

    public async Task LoadData()
    {
        //Get Security Settings
        var list = await this.SecurityAdminServiceProxy.CallAsync(service => service.GetAllSecurities());

        // SingleOrDefault gives null when the service returns no records and throws
        // InvalidOperationException when it returns more than one, so at most one settings record
        // is expected.
        var securityDto = list.SingleOrDefault();

        ReceiveItem(securityDto);

        // Roles are loaded only after the settings have been received; if the security call
        // throws, this line is never reached.
        await this.DefaultRoleViewModel.LoadData();
    }


    #endregion
}
