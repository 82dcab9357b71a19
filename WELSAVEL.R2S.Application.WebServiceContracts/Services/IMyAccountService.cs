/*
 * Reads the signed-in user's account and saves only its editable part, EditDto.
 */
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IMyAccountService
{
    Task<MyAccountView> GetMyAccount();

    Task SaveMyAccount(MyAccountView.EditDto myAccount);
}
