// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry): change tracking of a collection,
// with two-way mapped views of it.
namespace Codify.Common.Utility;

using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

/// <summary>
/// Tracks one ObservableCollection against a snapshot taken by Track. New and deleted items are
/// found by reference against the original list. Modified items are found by a PropertyChanged flag
/// or, unless TypeAlwaysRaisesPropertyChangedEvents is set, by comparing reflected property values
/// with the stored snapshot. OnCollectionChanged rewires PropertyChanged handlers and pushes each
/// change to every view made by CreateView. It also raises the add, remove and Changed events,
/// except during ReplaceItem. Views sync both ways, and a per-view flag stops a change from echoing
/// back; the small event-argument and ChangeSet classes carry the results.
/// </summary>
public class ItemAddedEventArgs<T>(T item) : EventArgs
{
    public T Item { get; } = item;
}

public class ItemRemovedEventArgs<T>(T item) : EventArgs
{
    public T Item { get; } = item;
}

public class ItemChangedEventArgs<T>(T item, string? propertyName) : EventArgs
{
    public T Item { get; } = item;

    public string? PropertyName { get; } = propertyName;
}

public class ChangeSet<T>(IList<T> newItems, IList<T> modifiedItems, IList<T> deletedItems)
{
    public IList<T> NewItems { get; } = newItems;

    public IList<T> ModifiedItems { get; } = modifiedItems;

    public IList<T> DeletedItems { get; } = deletedItems;

    public bool HasChanges => this.NewItems.Count + this.ModifiedItems.Count + this.DeletedItems.Count > 0;
}

/// <summary>
/// Tracks which items of a collection are new, modified or deleted since <see cref="Track"/>. Items are told apart by reference.
/// Modifications are seen through <see cref="INotifyPropertyChanged"/>, and also by comparing property values with the
/// original state unless <see cref="TypeAlwaysRaisesPropertyChangedEvents"/> is set.
/// </summary>
public class CollectionChangeTracker<T>
{
    private readonly List<Action> viewResets = [];
    private readonly List<Action<NotifyCollectionChangedEventArgs>> viewUpdates = [];
    private List<T> original = [];
    private Dictionary<object, Dictionary<PropertyInfo, object?>> originalStates = new(ReferenceEqualityComparer.Instance);
    private HashSet<object> modified = new(ReferenceEqualityComparer.Instance);
    private ObservableCollection<T> items = [];
    private bool replacing;

    public event EventHandler<EventArgs>? Changed;

    public event EventHandler<ItemAddedEventArgs<T>>? ItemAdded;

    public event EventHandler<ItemRemovedEventArgs<T>>? ItemRemoved;

    public event EventHandler<ItemChangedEventArgs<T>>? ItemChanged;

    public bool TypeAlwaysRaisesPropertyChangedEvents { get; set; }

    public IList<T> Items => this.items;

    public bool HasChanges => this.GetChanges().HasChanges;

    public void Track(ObservableCollection<T> collection)
    {
        this.items.CollectionChanged -= this.OnCollectionChanged;
        this.items.ToList().ForEach(i => this.Watch(i, false));
        this.items = collection;
        this.items.CollectionChanged += this.OnCollectionChanged;
        this.items.ToList().ForEach(i => this.Watch(i, true));
        this.original = [.. collection];
        this.originalStates = new(ReferenceEqualityComparer.Instance);
        collection.Where(i => i != null).ToList().ForEach(i => this.originalStates[i!] = ChangeTracker<object>.Snapshot(i!));
        this.modified = new(ReferenceEqualityComparer.Instance);
        this.viewResets.ForEach(r => r());
        this.Changed?.Invoke(this, EventArgs.Empty);
    }

    public ChangeSet<T> GetChanges() => new(this.GetNewItems(), this.GetModifiedItems(), this.GetDeletedItems());

    public IList<T> GetNewItems() => this.items.Where(i => !this.original.Any(o => ReferenceEquals(o, i))).ToList();

    public IList<T> GetDeletedItems() => this.original.Where(o => !this.items.Any(i => ReferenceEquals(o, i))).ToList();

    public IList<T> GetModifiedItems()
        => this.items.Where(i => i != null && this.originalStates.TryGetValue(i, out var state)
            && (this.modified.Contains(i) || (!this.TypeAlwaysRaisesPropertyChangedEvents
                && !ChangeTracker<object>.Snapshot(i).All(p => ChangeTracker<object>.ValueEquals(p.Value, state[p.Key])))))
            .ToList();

    /// <summary>Gets the property values the item had when tracking started, or null for a new item.</summary>
    public IReadOnlyDictionary<string, object?>? GetOriginalItemState(T item)
        => item != null && this.originalStates.TryGetValue(item, out var state) ? state.ToDictionary(p => p.Key.Name, p => p.Value) : null;

    /// <summary>Puts a new instance in the place of an item (e.g. one recreated by an update); the new one counts as unchanged.</summary>
    public void ReplaceItem(T oldItem, T newItem)
    {
        var index = this.items.IndexOf(oldItem);
        var originalIndex = this.original.FindIndex(o => ReferenceEquals(o, oldItem));
        if (originalIndex >= 0)
        {
            this.original[originalIndex] = newItem;
            this.originalStates.Remove(oldItem!);
            this.modified.Remove(oldItem!);
            this.originalStates[newItem!] = ChangeTracker<object>.Snapshot(newItem!);
        }

        if (index >= 0)
        {
            this.replacing = true;
            try
            {
                this.items[index] = newItem;
            }
            finally
            {
                this.replacing = false;
            }
        }
    }

    public void CopyStateFrom(CollectionChangeTracker<T> other)
    {
        this.original = [.. other.original];
        this.originalStates = new(other.originalStates, ReferenceEqualityComparer.Instance);
        this.modified = new(other.modified, ReferenceEqualityComparer.Instance);
        this.Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Creates a collection that shows the tracked items through <paramref name="forward"/> and stays in step with them both ways:
    /// adding to or removing from the view adds to or removes from the tracked collection (through <paramref name="back"/>).
    /// </summary>
    public ObservableCollection<TMapped> CreateView<TMapped>(Func<T, TMapped> forward, Func<TMapped, T> back)
    {
        var view = new ObservableCollection<TMapped>();
        var syncing = false;
        void Sync(Action action)
        {
            if (syncing)
            {
                return;
            }

            syncing = true;
            try
            {
                action();
            }
            finally
            {
                syncing = false;
            }
        }

        void Reset()
            => Sync(() =>
            {
                view.Clear();
                foreach (var item in this.items)
                {
                    view.Add(forward(item));
                }
            });

        this.viewResets.Add(Reset);
        this.viewUpdates.Add(e => Sync(() => Apply(e, view, forward, Reset)));
        view.CollectionChanged += (_, e) => Sync(() => Apply(e, this.items, back, () =>
        {
            this.items.Clear();
            view.ToList().ForEach(m => this.items.Add(back(m)));
        }));
        Reset();
        return view;
    }

    private static void Apply<TFrom, TTo>(NotifyCollectionChangedEventArgs e, IList<TTo> target, Func<TFrom, TTo> map, Action reset)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                e.NewItems!.Cast<TFrom>().Select((item, i) => (item, i)).ToList().ForEach(x => target.Insert(e.NewStartingIndex + x.i, map(x.item)));
                break;
            case NotifyCollectionChangedAction.Remove:
                for (var i = 0; i < e.OldItems!.Count; i++)
                {
                    target.RemoveAt(e.OldStartingIndex);
                }

                break;
            case NotifyCollectionChangedAction.Replace:
                target[e.NewStartingIndex] = map((TFrom)e.NewItems![0]!);
                break;
            case NotifyCollectionChangedAction.Move:
                var moved = target[e.OldStartingIndex];
                target.RemoveAt(e.OldStartingIndex);
                target.Insert(e.NewStartingIndex, moved);
                break;
            default:
                reset();
                break;
        }
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        var removed = e.OldItems?.Cast<T>().ToList() ?? [];
        var added = e.NewItems?.Cast<T>().ToList() ?? [];
        removed.ForEach(i => this.Watch(i, false));
        added.ForEach(i => this.Watch(i, true));
        this.viewUpdates.ForEach(u => u(e));
        if (!this.replacing)
        {
            removed.ForEach(i => this.ItemRemoved?.Invoke(this, new ItemRemovedEventArgs<T>(i)));
            added.ForEach(i => this.ItemAdded?.Invoke(this, new ItemAddedEventArgs<T>(i)));
            this.Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    private void Watch(T item, bool watch)
    {
        if (item is INotifyPropertyChanged notifying)
        {
            notifying.PropertyChanged -= this.OnItemPropertyChanged;
            if (watch)
            {
                notifying.PropertyChanged += this.OnItemPropertyChanged;
            }
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is T item)
        {
            this.modified.Add(item);
            this.ItemChanged?.Invoke(this, new ItemChangedEventArgs<T>(item, e.PropertyName));
            this.Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
