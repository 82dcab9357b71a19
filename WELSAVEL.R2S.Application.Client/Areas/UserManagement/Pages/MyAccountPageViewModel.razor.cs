/*
 * Drives the My Account page. It loads the signed-in user's account and the available job fields,
 * saves the user's edits and regenerates the user's service API key.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;
public partial class MyAccountPageViewModel : SingleEntityPageViewModelBase
{

  public async Task LoadDataAsync()
  {
    // get the current logged in user's account info
    var item = await userAdminServiceProxy.CallAsync(service => service.GetMyAccount());
    // The account is passed to the base before the job fields are requested, so the two loads run
    // one after the other.
    ReceiveItem(item);

    // get the possible job fields
    var jobFields = await jobFieldServiceProxy.CallAsync(service => service.GetAllJobFields());
    ReceiveJobFields(jobFields);
  }

  public async Task SaveMyServiceAccountKey()
  {
    // Without permission the method returns quietly, with no service call and no message.
    if (!CanGenerateServiceApiKey)
    {
      return;
    }

    try
    {
      var newKeyData = await userAdminServiceProxy.CallAsync(service => service.RegenerateMyServiceAccountKey());

      // update the view on-screen
      ShowApiKey(newKeyData.Key);
    }
    catch (Exception)
    {
      // A failure in either regeneration or ShowApiKey shows this error dialog instead of
      // propagating.
      await PromptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.Error, ApplicationClientStrings.UnableToGenerateServiceApiKey);
    }
  }

  public async Task SaveMyAccountAsync()
  {
    await userAdminServiceProxy.CallAsync(service => service.SaveMyAccount(Item));

    // Reading the account again after the save makes the page show the version the server has
    // stored.
    var item = await userAdminServiceProxy.CallAsync(service => service.GetMyAccount());
    ReceiveItem(item);
  }
}
