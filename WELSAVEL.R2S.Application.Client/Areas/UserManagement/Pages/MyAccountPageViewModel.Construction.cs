/*
 * Runs the signed-in user's own account page on top of the base edit page. Create and load both
 * map to LoadDataAsync, so a new-entity request loads the same account as a normal load. Save goes
 * to SaveMyAccountAsync, and delete is refused. ReceiveItem and ReceiveJobFields store what the
 * loads return, and ShowApiKey opens the key dialog when one is attached.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

public partial class MyAccountPageViewModel
{
  private readonly ServiceCaller<IUserAdminService> userAdminServiceProxy;
  private readonly ServiceCaller<IJobFieldService> jobFieldServiceProxy;
  private readonly SecurityContext securityContext;

  public MyAccountPageViewModel(
    ServiceCaller<IUserAdminService> userAdminServiceProxy,
    ServiceCaller<IJobFieldService> jobFieldServiceProxy,
    SecurityContext securityContext,
    NavigationManager navigationManager,
    BusyOverlayService busyOverlayService,
    PromptDialogService promptDialogService)
    : base(navigationManager, busyOverlayService, promptDialogService)
  {
    this.userAdminServiceProxy = userAdminServiceProxy;
    this.jobFieldServiceProxy = jobFieldServiceProxy;
    this.securityContext = securityContext;
  }

  /// <summary>
  /// Gets the account as loaded, with the details the user cannot change.
  /// </summary>
  public MyAccountView? Account { get; private set; }

  /// <summary>
  /// Gets the details the user can change.
  /// </summary>
  public MyAccountView.EditDto? Item { get; private set; }

  public IList<JobFieldDto> JobFields { get; private set; } = new List<JobFieldDto>();

  /// <summary>
  /// Gets or sets the dialog that shows a newly generated service API key.
  /// </summary>
  public ServiceApiKeyDialog? ServiceApiKeyDialog { get; set; }

  /// <summary>
  /// Key generation depends on the current user's own permission, not on the account type.
  /// </summary>
  public bool CanGenerateServiceApiKey => securityContext.HasPermission(Permission.CanGeneratePersonalApiKey);

  protected override string EntityTypeDescription => ApplicationClientStrings.MyAccount;

  protected override string? EntityDisplayName => Item?.FullName;

  /// <summary>
  /// A fixed address, since the page has no id to put in it.
  /// </summary>
  protected override string GeneratePageUrl() => "user-management/my-account";

  public override Task CreateNewEntityAsync() => LoadDataAsync();

  public override Task LoadEntityAsync() => LoadDataAsync();

  public override Task SaveAsync() => SaveMyAccountAsync();

  /// <summary>
  /// Deleting one's own account is not offered; calling this throws NotSupportedException.
  /// </summary>
  public override Task DeleteAsync() => throw new NotSupportedException();

  protected override string GetPageTitle() => ApplicationClientStrings.MyAccount;

  private void ReceiveItem(MyAccountView item)
  {
    Account = item;
    // A missing FormFields gives an empty edit object, so Item is never null after a load and the
    // form can bind.
    Item = item.FormFields ?? new MyAccountView.EditDto();
  }

  private void ReceiveJobFields(IList<JobFieldDto> jobFields)
  {
    JobFields = jobFields;
  }

  private void ShowApiKey(string key)
  {
    // Does nothing when no dialog is attached; the ShowAsync task is not awaited.
    ServiceApiKeyDialog?.ShowAsync(key);
  }
}
