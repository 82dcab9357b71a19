// Stand-in for the R2S backend: the logged in user's own account details.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;

namespace R2S.Server.Services.Application;

public class MyAccountService(InMemoryStore store, ApplicationStore applicationStore, UserSession session) : IMyAccountService
{
    public Task<MyAccountView> GetMyAccount()
    {
        UserRecord user = session.User;
        lock (store)
        {
            return Task.FromResult(new MyAccountView
            {
                UserName = user.UserName,
                EmailAddress = user.EmailAddress,
                FormFields = new MyAccountView.EditDto
                {
                    FullName = user.FullName,
                    JobTitle = user.JobTitle,
                    Company = user.Company,
                    JobFieldId = user.JobFieldId.GetValueOrDefault(),
                },
            });
        }
    }

    public Task SaveMyAccount(MyAccountView.EditDto myAccount)
    {
        string fullName = myAccount?.FullName?.Trim();
        if (string.IsNullOrEmpty(fullName))
            throw new FaultException("The full name cannot be empty.");

        UserRecord user = session.User;
        lock (store)
        {
            if (myAccount.JobFieldId.Value != 0 && !applicationStore.JobFields.Any(jobField => jobField.JobFieldId == myAccount.JobFieldId))
                throw new FaultException("The job field does not exist.");

            user.FullName = fullName;
            user.JobTitle = myAccount.JobTitle?.Trim();
            user.Company = myAccount.Company?.Trim();
            user.JobFieldId = myAccount.JobFieldId.Value == 0 ? null : myAccount.JobFieldId;
        }

        return Task.CompletedTask;
    }
}
