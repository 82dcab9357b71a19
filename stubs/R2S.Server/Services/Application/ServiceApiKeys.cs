// Stand-in for the R2S backend: service API keys, shown once to whoever generates them; the server keeps their hash.
using System.Security.Cryptography;
using System.Text;
using R2S.Server.Store;

namespace R2S.Server.Services.Application;

public static class ServiceApiKeys
{
    /// <summary>
    /// Gives the user a new key, which replaces any key the user had. The caller holds the store lock.
    /// </summary>
    public static string Regenerate(UserRecord user)
    {
        string key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        user.ServiceApiKeyHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));
        return key;
    }
}
