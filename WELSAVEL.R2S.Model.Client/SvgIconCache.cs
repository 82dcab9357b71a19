/*
 * Implements ISvgIconCache explicitly by passing each call on to a method of the class: local
 * icons are fetched by name, and tag and asset icons by name and project through the web client.
 */
namespace WELSAVEL.R2S.Model.Client;

public partial class SvgIconCache
{
    Task<string?> ISvgIconCache.GetOrCreate(string resourceName) => GetIconByNameLocal(resourceName);

    async Task<string?> ISvgIconCache.GetTagIcon(string resourceName, Guid projectId) =>
        await GetTagIconByNameWebClient(resourceName, projectId);

    async Task<string?> ISvgIconCache.GetAssetIcon(string resourceName, Guid projectId) =>
        await GetAssetIconByNameWebClient(resourceName, projectId);
}
