// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry): change tracking of one object.
namespace Codify.Common.Utility;

using System.Collections;
using System.Reflection;

/// <summary>Remembers the public property values of an item and tells whether they have changed since.</summary>
public class ChangeTracker<T>
    where T : class
{
    private T? item;
    private Dictionary<PropertyInfo, object?> pristine = [];

    public bool HasChanges => this.item != null && !Snapshot(this.item).All(p => ValueEquals(p.Value, this.pristine[p.Key]));

    public void SetTrackableItem(T item)
    {
        this.item = item;
        this.MarkAsPristine();
    }

    public void MarkAsPristine() => this.pristine = this.item == null ? [] : Snapshot(this.item);

    internal static Dictionary<PropertyInfo, object?> Snapshot(object item)
        => item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .ToDictionary(p => p, p => Copy(p.GetValue(item)));

    internal static bool ValueEquals(object? a, object? b)
        => a is IEnumerable x and not string && b is IEnumerable y ? x.Cast<object?>().SequenceEqual(y.Cast<object?>()) : Equals(a, b);

    private static object? Copy(object? value) => value is IEnumerable items and not string ? items.Cast<object?>().ToList() : value;
}
