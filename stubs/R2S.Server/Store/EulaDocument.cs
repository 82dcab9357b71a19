// Stand-in for the R2S backend: the end user licence agreement from appsettings.json, and the hash that tells
// whether a user accepted this version of it.
using System.Security.Cryptography;
using System.Text;

namespace R2S.Server.Store;

public class EulaDocument(IConfiguration configuration)
{
    public string Html => configuration["Eula:Html"];

    public string Hash => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Html ?? string.Empty)));
}
