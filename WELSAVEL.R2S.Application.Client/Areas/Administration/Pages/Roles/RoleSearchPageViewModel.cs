/*
 * Server-search view model for the role administration page, pairing role DTOs with role overview
 * view models.
 */
using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;
public partial class RoleSearchPageViewModel : ServerSearchPageViewModelBase<RoleDto, RoleOverviewViewModel>
{
  private readonly ServiceCaller<IRoleAdminService> roleAdminServiceProxy;

  /// <summary>
  /// Keeps the injected caller for the role admin service in a readonly field.
  /// </summary>
  public RoleSearchPageViewModel(ServiceCaller<IRoleAdminService> roleAdminServiceProxy)
  {
    this.roleAdminServiceProxy = roleAdminServiceProxy;
  }
}
