namespace WELSAVEL.R2S.Core.DataTransfer.Ids;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Provides extension methods for collections of identifiers that implement the <see cref="IId"/> interface.
/// </summary>
/// <remarks>The IdExtensions class enables operations on enumerables of types derived from <see cref="IId"/>,
/// such as projecting or transforming their values. These methods simplify common tasks when working with custom
/// identifier types in LINQ queries or other collection operations.</remarks>
public static class IdExtensions
{
    /// <summary>
    /// Projects each identifier in the specified collection to its underlying integer value.
    /// </summary>
    /// <typeparam name="T">The type of identifiers in the collection. Must implement the <see cref="IId"/> interface.</typeparam>
    /// <param name="ids">An enumerable collection of identifiers to project. Cannot be null.</param>
    /// <returns>An enumerable sequence of integers representing the values of each identifier in the input collection.</returns>
    public static IEnumerable<int> GetValues<T>(this IEnumerable<T> ids) where T : IId
    {
        // Select is deferred, so ids is read only when the result is enumerated, and again on
        // every enumeration. A null ids throws ArgumentNullException here, at call time, not at
        // enumeration.
        return ids.Select(i => i.Value);
    }
}
