// Stand-in for Codify.Common.Validation (Codify's library is not served by any registry): small checks on values.
namespace Codify.Common.Validation;

public static class ValidationExtensions
{
    /// <summary>The items that are not null, in order.</summary>
    public static List<T> WhereNotNull<T>(this IEnumerable<T> items)
        => items.Where(i => i != null).ToList();
}
