using System.Collections;

namespace WELSAVEL.R2S.Core.Client.Menus;

/// <summary>
/// The menus made by a <see cref="MenuBuilder"/>, in the order they were added, each under its key.
/// </summary>
public class MenuCollection : IEnumerable<Menu>
{
    private readonly List<KeyValuePair<string, Menu>> menus = new();

    /// <summary>
    /// Returns the first menu with the key; later duplicates are never reached by key, and a
    /// missing key throws InvalidOperationException.
    /// </summary>
    public Menu this[string key] => menus.First(m => m.Key == key).Value;

    public void Add(string key, Menu menu)
    {
        menus.Add(new KeyValuePair<string, Menu>(key, menu));
    }

    public IEnumerator<Menu> GetEnumerator() => menus.Select(m => m.Value).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
