namespace WELSAVEL.R2S.Core.Client.Contexts
{
    using System.Text.Json;
    using System.Threading.Tasks;
    using Codify.Common.Utility;
    using Microsoft.JSInterop;

    /// <summary>
    /// Storage for local storage.
    /// </summary>
    public sealed class StorageContext
    {
        private static StorageContext instance;

        /// <summary>
        /// The in-process runtime is what allows the synchronous Invoke calls used by SetItem and
        /// GetItem.
        /// </summary>
        private readonly JSInProcessRuntime jsRuntime;

        /// <summary>
        /// Clears the storage.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task ClearAsync()
        {
            await this.jsRuntime.InvokeVoidAsync("localStorage.clear");
        }

        /// <summary>
        /// Gets a value indicating whether the specified <paramref name="key"/> is contained by
        /// this instance.
        /// </summary>
        /// <param name="key">The item key.</param>
        /// <returns><c>true</c> if the specified <paramref name="key"/> is contained; otherwise <c>false</c>.</returns>
        public async Task<bool> ContainsKey(string key)
        {
            return await this.jsRuntime.InvokeAsync<bool>("localStorage.hasOwnProperty", key);
        }

        /// <summary>
        /// Gets an item for a specified key.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task<string> GetKeyAtIndexAsync(int index)
        {
            // Valid indexes are 0 to length minus 1. An index outside that range returns null.
            return await this.jsRuntime.InvokeAsync<string>("localStorage.key", index);
        }

        /// <summary>
        /// Gets the storage length.
        /// </summary>
        /// <returns>The storage length.</returns>
        public async Task<int> GetLengthAsync()
        {
            // length is a property, not a function, so it is read through eval instead of being
            // invoked directly.
            return await this.jsRuntime.InvokeAsync<int>("eval", "localStorage.length");
        }

        /// <summary>
        /// Gets the storage context singleton instance.
        /// </summary>
        /// <value>The storage context singleton instance.</value>
        public static StorageContext Instance
        {
            get;
        }

        /// <summary>
        /// Removes an item from local storage.
        /// </summary>
        /// <param name="key">The item key.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task RemoveAsync(string key)
        {
            Param.RequireNotNullOrEmpty(key, nameof(key));
            await this.jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
        }

        /// <summary>
        /// Sets a <paramref name="data"/> item for a specified <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="T">The type of the item.</typeparam>
        /// <param name="key">The item key.</param>
        /// <param name="data">The item data.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task SetItemAsync<T>(string key, T data)
        {
            // The key is checked before any call crosses into JavaScript.
            Param.RequireNotNullOrEmpty(key, nameof(key));

            // Strings are stored as raw text, not JSON-encoded, so abc is stored as abc rather
            // than "abc". DeserializeItem relies on this to return plain strings unchanged.
            if (data is string)
            {
                await this.jsRuntime.InvokeVoidAsync("localStorage.setItem", key, data);
            }
            else
            {
                // Null data is not a string, so it is serialized as the text null. Reading it back
                // as a reference type gives null again.
                string serialisedData = System.Text.Json.JsonSerializer.Serialize(data);
                await this.jsRuntime.InvokeVoidAsync("localStorage.setItem", key, serialisedData);
            }
        }

        /// <summary>
        /// Sets a <paramref name="data"/> item for a specified <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="T">The type of the item.</typeparam>
        /// <param name="key">The item key.</param>
        /// <param name="data">The item data.</param>
        public void SetItem<T>(string key, T data)
        {
            Param.RequireNotNullOrEmpty(key, nameof(key));

            if (data is string)
            {
                this.jsRuntime.InvokeVoid("localStorage.setItem", key, data);
            }
            else
            {
                string serialisedData = System.Text.Json.JsonSerializer.Serialize(data);
                this.jsRuntime.InvokeVoid("localStorage.setItem", key, serialisedData);
            }
        }

        /// <summary>
        /// Gets an item for a specified <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="T">The type of the item.</typeparam>
        /// <param name="key">The item key.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task<T> GetItemAsync<T>(string key)
        {
            Param.RequireNotNullOrEmpty(key, nameof(key));

            var serialisedData = await this.jsRuntime.InvokeAsync<string>("localStorage.getItem", key);
            return this.DeserializeItem<T>(serialisedData);
        }

        /// <summary>
        /// Gets an item for a specified key.
        /// </summary>
        /// <typeparam name="T">The type of the item.</typeparam>
        /// <param name="key">The item key.</param>
        /// <returns>The item.</returns>
        public T GetItem<T>(string key)
        {
            Param.RequireNotNullOrEmpty(key, nameof(key));

            var serialisedData = this.jsRuntime.Invoke<string>("localStorage.getItem", key);
            return this.DeserializeItem<T>(serialisedData);
        }

        private T DeserializeItem<T>(string serialisedData)
        {
            // A missing key makes getItem return null, and whitespace-only text is treated the
            // same way. Both yield default(T), for example 0 for int or null for a class.
            if (string.IsNullOrWhiteSpace(serialisedData))
            {
                return default(T);
            }

            // Any non-string T always goes through JSON. For a string T, only text wrapped in
            // braces or double quotes is parsed as JSON, so a value stored as "\"abc\"" comes back
            // as abc. Other text is returned as stored.
            if ((serialisedData.StartsWith("{") && serialisedData.EndsWith("}"))
                || (serialisedData.StartsWith("\"") && serialisedData.EndsWith("\"")) || typeof(T) != typeof(string))
            {// quick hack to determine that the item is an object
                return System.Text.Json.JsonSerializer.Deserialize<T>(serialisedData);
            }
            else
            {// Treating serialised data as a normal string value
                return (T)(object)serialisedData;
            }
        }
    }
}
