/*
 * Async lookups of SVG icon markup by resource name, optionally per project; each may return null.
 */
namespace WELSAVEL.R2S.Model.Client;

public interface ISvgIconCache
{
    Task<string?> GetOrCreate(string resourceName);
    Task<string?> GetTagIcon(string resourceName, Guid projectId);
    Task<string?> GetAssetIcon(string resourceName, Guid projectId);
}
