// Stand-in for the R2S backend: the end user licence agreement from appsettings.json, and users' acceptance of it.
using Microsoft.AspNetCore.Authorization;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace R2S.Server.Services.Core;

public class EulaService(InMemoryStore store, UserSession session, EulaDocument eula) : IEulaService
{
    [AllowAnonymous]
    public Task<string> LoadEula()
    {
        return Task.FromResult(eula.Html);
    }

    public Task AcceptEula()
    {
        UserRecord user = session.User;
        lock (store)
        {
            user.AcceptedEulaHash = eula.Hash;
        }
        return Task.CompletedTask;
    }
}
