/*
 * Stores values in the browser's localStorage through JS interop, writing them as JSON text and
 * parsing that text back on read.
 */
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

/// <summary>
/// Keeps values, as JSON, in the browser's local storage.
/// </summary>
public class JsLocalStorageManager(IJSRuntime jsRuntime) : IAsyncLocalStorageManager
{
    public async Task<T?> GetItemAsync<T>(string key)
    {
        var json = await jsRuntime.InvokeAsync<string?>("localStorage.getItem", key);
        // getItem gives null for a key that was never set, so a missing key reads back as the
        // default of T.
        return json is null ? default : JsonSerializer.Deserialize<T>(json);
    }

    public async Task SetItemAsync<T>(string key, T value)
    {
        await jsRuntime.InvokeVoidAsync("localStorage.setItem", key, JsonSerializer.Serialize(value));
    }
}
