// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry): stream, enum-text, search and collection helpers.
namespace Codify.Common.Utility;

using System.Collections;
using System.Collections.Specialized;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.Serialization;

public static class StreamUtility
{
    public static async Task<byte[]> ReadAllBytesAsync(Stream stream)
    {
        using var memory = new MemoryStream();
        await stream.CopyToAsync(memory);
        return memory.ToArray();
    }
}

/// <summary>Enum values as text: the [EnumMember(Value)] of a value, else its name.</summary>
public static class SerializationUtility
{
    public static bool TryEnumFromString<TEnum>(string? text, ref TEnum value)
        where TEnum : struct, Enum
    {
        foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (text == (field.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? field.Name))
            {
                value = (TEnum)field.GetValue(null)!;
                return true;
            }
        }

        return false;
    }

    /// <exception cref="KeyNotFoundException">No value of the enum has this text.</exception>
    public static TEnum EnumFromString<TEnum>(this string text)
        where TEnum : struct, Enum
    {
        TEnum value = default;
        return TryEnumFromString(text, ref value) ? value : throw new KeyNotFoundException($"'{text}' is not a value of {typeof(TEnum).Name}.");
    }
}

public static class SearchUtility
{
    /// <summary>
    /// A test that a text contains every word of the search text, or null when the search text has no words.
    /// </summary>
    public static Func<string?, bool>? CompileFilter(string? searchText, StringComparison comparison)
    {
        var words = searchText?.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries) ?? [];
        return words.Length == 0 ? null : text => text != null && words.All(w => text.Contains(w, comparison));
    }
}

/// <summary>A read-only view of items that are only ever replaced as a whole, raising one Reset per change.</summary>
public class ResetOnlyCollection<T> : IReadOnlyList<T>, INotifyCollectionChanged
{
    private List<T> items = [];

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public int Count => this.items.Count;

    public T this[int index] => this.items[index];

    public void Reset(IEnumerable<T> newItems)
    {
        this.items = [.. newItems];
        this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public IEnumerator<T> GetEnumerator() => this.items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

public static class UtilityExtensions
{
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items.ToList())
        {
            collection.Add(item);
        }
    }

    /// <returns>The number of items removed.</returns>
    public static int RemoveAll<T>(this ICollection<T> collection, Func<T, bool> match)
    {
        var removed = collection.Where(match).ToList();
        removed.ForEach(i => collection.Remove(i));
        return removed.Count;
    }

    public static HashSet<T> ToSet<T>(this IEnumerable<T> items) => [.. items];

    public static System.Collections.ObjectModel.ObservableCollection<T> ToObservable<T>(this IEnumerable<T> items) => new(items);

    public static void InvokeIfNotNull(this Action? action) => action?.Invoke();

    /// <exception cref="InvalidOperationException">The value is null.</exception>
    public static T Require<T>(this T? value)
        where T : struct
        => value ?? throw new InvalidOperationException($"A value of {typeof(T).Name} is required.");

    /// <summary>GETs the address and reads the JSON body as <typeparamref name="T"/>.</summary>
    public static async Task<T> GetObjectAsync<T>(this HttpClient httpClient, Uri requestUri, CancellationToken cancellationToken = default)
        => (await httpClient.GetFromJsonAsync<T>(requestUri, cancellationToken))!;
}
