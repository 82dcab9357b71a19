/*
 * Fetches SVG icon markup over HTTP. Local icons come from the client's static content folder and
 * are cached by resource name in a dictionary guarded by a one-slot semaphore, so each name is
 * fetched at most once. Tag and asset icons are requested from the server's project API on every
 * call, with no caching.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Model.Mapping;

namespace WELSAVEL.R2S.Model.Client;

public partial class SvgIconCache(System.Net.Http.HttpClient httpClient, System.Net.Http.HttpClient httpWebClient, Microsoft.Extensions.Configuration.IConfiguration configuration) : ISvgIconCache
{
    private const string ClientIconsPath = "_content/WELSAVEL.R2S.Model.Client/images/svg-icons/";

    private readonly IDictionary<string, string> iconsByResourceName = new Dictionary<string, string>();
    private System.Threading.SemaphoreSlim iconsByResourceNameSemaphoreSlim = new System.Threading.SemaphoreSlim(1, 1);

    private System.Net.Http.HttpClient httpClient = httpClient;
    private System.Net.Http.HttpClient httpWebClient = httpWebClient;

    private Microsoft.Extensions.Configuration.IConfiguration configuration = configuration;

    public async Task<string?> GetIconByNameLocal(string resourceName)
    {
        // The semaphore stays held across the awaited request, so fetches of different names also
        // run one at a time.
        await iconsByResourceNameSemaphoreSlim.WaitAsync();
        try
        {
            if (!iconsByResourceName.TryGetValue(resourceName, out string? iconContent)) {
                iconContent = await httpClient.GetStringAsync(ClientIconsPath + resourceName + ".svg");
                // A response that does not start with "<svg " is cached as an empty string, so
                // later calls return empty for that name without fetching again. A failed request
                // throws before Add, so nothing is cached for it.
                if (!iconContent.StartsWith("<svg ", StringComparison.OrdinalIgnoreCase)) {
                    iconContent = string.Empty;
                }

                iconsByResourceName.Add(resourceName, iconContent);
            }

            return iconContent;
        }
        finally
        {
            iconsByResourceNameSemaphoreSlim.Release();
        }
    }

    public async Task<string> GetTagIconByNameWebClient(string resourceName, Guid projectId)
    {
        // The suffix check is case-sensitive, so "flag" and "flag.svg" resolve to the same file,
        // but "flag.SVG" becomes "flag.SVG.svg".
        if (!resourceName.EndsWith(".svg"))
        {
            resourceName += ".svg";
        }

        // The base address is read from the "server" configuration key. The relative path replaces
        // the base's last path segment unless the base ends with a slash.
        var endpointUri = new Uri(new Uri(configuration["server"]!), $"api/model/project/{projectId}/tags/icons/files/{resourceName}");

        return await httpWebClient.GetStringAsync(endpointUri);
    }

    public async Task<string> GetAssetIconByNameWebClient(string resourceName, Guid projectId)
    {
        if (!resourceName.EndsWith(".svg"))
        {
            resourceName += ".svg";
        }

        var endpointUri = new Uri(new Uri(configuration["server"]!), $"api/model/project/{projectId}/assets/icons/files/{resourceName}");

        return await httpWebClient.GetStringAsync(endpointUri);
    }
}
