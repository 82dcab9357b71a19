using Codify.Common.Utility;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public partial class ServiceContext
{
    /// <summary>
    /// The path, below the server's address, under which each service contract has its own address.
    /// </summary>
    public const string ServicesPath = "services/";

    public ServiceContext(HttpClient httpClient)
    {
        // The client is kept, not copied; its BaseAddress is read on every GetUriForService call.
        Param.RequireNotNull(httpClient, nameof(httpClient));

        this.httpClient = httpClient;
        serviceCallers = new Dictionary<Type, object>();
    }

    /// <summary>
    /// Gets the address of a service contract: {server}/services/{contract interface name}/; each method is called at that
    /// address followed by the method's name.
    /// </summary>
    public Uri GetUriForService(Type serviceType)
    {
        Param.RequireNotNull(serviceType, nameof(serviceType));

        // BaseAddress must end in a slash or its last segment is replaced; a null one throws.
        // Example: a base ending in /app/ and ILoginService give .../app/services/ILoginService/.
        return new Uri(httpClient.BaseAddress!, $"{ServicesPath}{serviceType.Name}/");
    }
}
