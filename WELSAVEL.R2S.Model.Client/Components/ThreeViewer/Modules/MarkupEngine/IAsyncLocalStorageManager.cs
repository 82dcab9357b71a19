using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

/// <summary>
/// Keeps values in the browser's local storage.
/// </summary>
public interface IAsyncLocalStorageManager
{
    /// <summary>
    /// Reads back what SetItemAsync stored under the same key.
    /// </summary>
    Task<T?> GetItemAsync<T>(string key);

    Task SetItemAsync<T>(string key, T value);
}
