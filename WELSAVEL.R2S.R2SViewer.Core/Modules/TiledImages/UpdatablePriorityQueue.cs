using System;
using System.Collections.Generic;
using System.Linq;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

/// <summary>
/// Elements are keyed by equality, so each is held once. The smallest priority value leaves first.
/// Within one priority, elements leave in the order they were queued.
/// </summary>
public class UpdatablePriorityQueue<TElement, TPriority>
	where TPriority : IComparable<TPriority>
{
	/// <summary>
	/// Represents an element and its priority.
	/// </summary>
	public class QueueItem
	{
		public TElement Element { get; set; }
		public TPriority Priority { get; set; }

		public QueueItem(TElement element, TPriority priority)
		{
			Element = element;
			Priority = priority;
		}
	}


	/// <summary>
	/// Empty buckets are always removed, so the first bucket always has an element.
	/// </summary>
	private readonly SortedDictionary<TPriority, List<TElement>> queue;
	private readonly Dictionary<TElement, QueueItem> elementToPriorityLookup;

	public UpdatablePriorityQueue()
	{
		queue = new SortedDictionary<TPriority, List<TElement>>();
		elementToPriorityLookup = new Dictionary<TElement, QueueItem>();
	}

	/// <summary>
	/// Counts elements through the lookup, so it never has to walk the buckets.
	/// </summary>
	public int Count => elementToPriorityLookup.Count;

	/// <summary>
	/// A copy, so callers may change the queue while iterating it.
	/// </summary>
	public List<QueueItem> UnorderedItems => elementToPriorityLookup.Values.ToList();

	/// <summary>
	/// Enqueue an element. If the element is already tracked, its recorded priority is replaced.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="priority">The priority.</param>
	public void Enqueue(TElement element, TPriority priority)
	{
		// A tracked element is first taken out of its old bucket. Re-queueing at any priority
		// moves it to the end of that bucket.
		if (elementToPriorityLookup.TryGetValue(element, out var existing)
			&& queue.TryGetValue(existing.Priority, out var oldList)
			&& oldList.Remove(element)
			&& oldList.Count == 0)
		{
			queue.Remove(existing.Priority);
		}

		if (!queue.TryGetValue(priority, out var list))
		{
			list = new List<TElement>();
			queue[priority] = list;
		}
		list.Add(element);

		if (!elementToPriorityLookup.TryGetValue(element, out var foundItem))
		{
			this.elementToPriorityLookup[element] = new QueueItem(element, priority);
		}
		else
		{
			foundItem.Priority = priority;
		}
	}

	/// <summary>
	/// Removes and returns the element with highest priority.
	/// </summary>
	/// <returns>The element.</returns>
	public TElement Dequeue()
	{
		if (Count == 0)
		{
			throw new InvalidOperationException("The queue is empty.");
		}

		// Lowest key first, then the earliest element queued at that key.
		var firstPair = queue.First();
		var element = firstPair.Value.First();
		firstPair.Value.RemoveAt(0);
		if (firstPair.Value.Count == 0)
		{
			queue.Remove(firstPair.Key);
		}

		elementToPriorityLookup.Remove(element);
		return element;
	}

	/// <summary>
	/// Update the priority of an existing element in the queue.
	/// Does nothing if the priority is unchanged.
	/// Throws if the element is not found.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="newPriority">The new priority.</param>
	public void UpdatePriority(TElement element, TPriority newPriority)
	{
		if (!elementToPriorityLookup.TryGetValue(element, out var foundItem))
		{
			throw new InvalidOperationException("The element is not in the queue.");
		}

		if (foundItem.Priority.CompareTo(newPriority) == 0)
		{
			return;
		}

		// The element leaves its bucket here, so the removal in Enqueue finds nothing left to
		// remove.
		var list = queue[foundItem.Priority];
		list.Remove(element);
		if (list.Count == 0)
		{
			queue.Remove(foundItem.Priority);
		}

		Enqueue(element, newPriority);
	}

	/// <summary>
	/// Reads the next element and its priority without removing them; both are default when the
	/// queue is empty.
	/// </summary>
	public bool TryPeek(out TElement? element, out TPriority? priority)
	{
		if (Count == 0)
		{
			element = default;
			priority = default;
			return false;
		}

		var firstPair = queue.First();
		element = firstPair.Value.First();
		priority = firstPair.Key;
		return true;
	}

	public void TrimExcess()
	{
		foreach (var list in queue.Values)
		{
			list.TrimExcess();
		}
	}


	public void Clear()
	{
		queue.Clear();
		elementToPriorityLookup.Clear();
	}
}
