/*
 * Pairs a list of items with a total count that must be at least the list's size, and enumerates
 * that list directly.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Queries;

using System;
using System.Collections;
using System.Collections.Generic;

public class ResultSet<T> : IEnumerable<T>
{
    public ResultSet(IList<T> items, int totalCount)
    {
        Items = items ?? throw new ArgumentNullException(nameof(items));
        TotalCount = totalCount;

        // Example: 5 items with totalCount 3 throws; 5 items with totalCount 40 passes.
        if (Items.Count > TotalCount)
        {
            throw new InvalidOperationException("Total item count cannot be lower than local item count in the collection.");
        }
    }

    public IList<T> Items { get; private set; }

    public int TotalCount { get; private set; }

    public int ItemCount => Items.Count;

    public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
}
