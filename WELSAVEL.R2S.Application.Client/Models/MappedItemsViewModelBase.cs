using Codify.Common.DataTransfer;
using Codify.Common.Utility;
using Codify.Common.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace WELSAVEL.R2S.Application.Client.Models;

/// <summary>
/// An abstract base class for a view model based on an existing collection of items, which applies
/// a transformation (map) on them, and provides methods to manage changes and track selection as part of an editable collection of items.
/// </summary>
/// <typeparam name="TItem">
/// The type of the items that compose the source collection being managed by the view model.
/// </typeparam>
/// <typeparam name="TMappedItem">
/// Type type of the projected item to be used for the mapped view of the source collection through the view model.
/// </typeparam>
public abstract class MappedItemsViewModelBase<TItem, TMappedItem>
{
    /// <summary>
    /// This is built once in the constructor and never reassigned, so replacing Items does not swap
    /// out this instance.
    /// </summary>
    private readonly ObservableCollection<TMappedItem> mappedItems;

    /// <summary>
    /// Gets the display name of the view model.
    /// </summary>
    public abstract string DisplayName { get; }

    /// <summary>
    /// Raised when the collection is changed.
    /// </summary>
    public event EventHandler<EventArgs> Changed;

    /// <summary>
    /// Raised when an item is removed from the collection.
    /// </summary>
    public event EventHandler<ItemRemovedEventArgs<TItem>> ItemRemoved;

    /// <summary>
    /// Raised when an item is added to the collection.
    /// </summary>
    public event EventHandler<ItemAddedEventArgs<TItem>> ItemAdded;

    /// <summary>
    /// Raised when an item is changed within the collection.
    /// </summary>
    public event EventHandler<ItemChangedEventArgs<TItem>> ItemChanged;

    // Item change tracker
    private readonly CollectionChangeTracker<TItem> tracker = new();
    /// <summary>
    /// Assigning null later is allowed because the SelectedItems getter falls back to an empty
    /// array, so Any, Count and First never see null.
    /// </summary>
    private IEnumerable<TMappedItem> selectedItems = new List<TMappedItem>();

    /// <summary>
    /// Component initialisation.
    /// </summary>
    protected MappedItemsViewModelBase()
    {
        // Create change tracker
        tracker = new CollectionChangeTracker<TItem>();
        tracker.TypeAlwaysRaisesPropertyChangedEvents = true;
        // The tracker starts on an empty collection so that Items is never null before the first
        // assignment and CreateView has a source to project.
        tracker.Track(new ObservableCollection<TItem>());
        // These handlers are attached once, to the one tracker instance. Replacing Items calls
        // Track on that same tracker, so the subscriptions carry over.
        tracker.Changed += Tracker_Changed;
        tracker.ItemRemoved += Tracker_ItemRemoved;
        tracker.ItemAdded += Tracker_ItemAdded;
        tracker.ItemChanged += Tracker_ItemChanged;

        // Create mapped items view
        mappedItems = tracker.CreateView(MapForward, MapBack);
    }

    /// <summary>
    /// Determines if the collection has changes.
    /// </summary>
    public virtual bool HasChanges => tracker.HasChanges;

    /// <summary>
    /// Gets or sets the items selected in the mapped collection.
    /// </summary>
    public IEnumerable<TMappedItem> SelectedItems
    {
        get => selectedItems ?? [];
        set
        {
            // This is a reference comparison. Reassigning the same collection instance, even after
            // its contents have changed, does not call OnSelectedItemsChanged.
            if (selectedItems != value)
            {
                selectedItems = value;
                OnSelectedItemsChanged();
            }
        }
    }

    /// <summary>
    /// Gets the sole selected item, or <see langword="default" /> if there are none or more than one selected.
    /// </summary>
    public TMappedItem SelectedItem => IsSingleItemSelected ? SelectedItems.First() : default;

    /// <summary>
    /// Gets if items are selected.
    /// </summary>
    public bool AreItemsSelected => SelectedItems.Any();

    /// <summary>
    /// Gets if only one item is selected.
    /// </summary>
    public bool IsSingleItemSelected => SelectedItems.Count() == 1;

    /// <summary>
    /// Gets if more than one item is selected.
    /// </summary>
    public bool AreMultipleSingleItemSelected => SelectedItems.Count() > 1;

    /// <summary>
    /// Gets or sets untyped selected items, for example if the underlying view is based on a Telerik Grid.
    /// </summary>
    public ObservableCollection<object> UntypedSelectedItems { get; set; }

    /// <summary>
    /// Gets and sets the original unmapped editable collection against which the view model operates.
    /// </summary>
    /// <remarks>
    /// This property can be replaced with another collection with different items, but the current/new collection must
    /// must exist in-order for this property to be set. If no current item collection exists then <see cref="ArgumentNullException" />
    /// will be thrown.
    /// </remarks>
    public virtual IList<TItem> Items
    {
        get => tracker.Items;
        set
        {
            // This is a reference comparison. Assigning the collection already being tracked skips
            // calling Track again.
            if (tracker.Items != value)
            {
                // The remarks require a non-null value here; the value is converted with
                // ToObservable before the tracker takes it.
                tracker.Track(value.ToObservable());
            }
        }
    }

    /// <summary>
    /// Gets the mapped items collection with the transformation applied.
    /// </summary>
    [MustAllBeValid]
    public ObservableCollection<TMappedItem> MappedItems => mappedItems;

    /// <summary>
    /// Gets the changes from this collection.
    /// </summary>
    /// <returns>The change set.</returns>
    public virtual ChangeSet<TItem> GetChanges()
    {
        return tracker.GetChanges();
    }

    /// <summary>
    /// Gets the new, unmapped items.
    /// </summary>
    /// <returns>The collection of items.</returns>
    public IList<TItem> GetNewItems()
    {
        return tracker.GetNewItems();
    }

    /// <summary>
    /// Gets the modified, unmapped items.
    /// </summary>
    /// <returns>The collection of items.</returns>
    public IList<TItem> GetModifiedItems()
    {
        return tracker.GetModifiedItems();
    }

    /// <summary>
    /// Gets the deleted, unmapped items.
    /// </summary>
    /// <returns>The collection of items.</returns>
    public IList<TItem> GetDeletedItems()
    {
        return tracker.GetDeletedItems();
    }

    /// <summary>
    /// Deletes any selected items.
    /// </summary>
    public virtual void DeleteItems()
    {
        // With nothing selected the method returns before OnItemsDeleted, so overrides never
        // receive an empty list.
        if (!SelectedItems.Any())
        {
            return;
        }

        // The selection is snapshotted first so that removing items from MappedItems cannot
        // disturb the enumeration if the selection source shrinks as items leave the view.
        // OnItemsDeleted receives this same snapshot.
        List<TMappedItem> deletedItems = SelectedItems.ToList();

        foreach (var selectedItem in deletedItems)
        {
            MappedItems.Remove(selectedItem);
        }

        OnItemsDeleted(deletedItems);
    }

    /// <summary>
    /// Replace an item within the collection. For example if the item in the collection was recreated during an Update operation.
    /// </summary>
    /// <param name="oldItem">The old item to be removed.</param>
    /// <param name="newItem">The new item to be remapped.</param>
    public void ReplaceItem(TItem oldItem, TItem newItem)
    {
        // Both arguments are checked before the tracker is touched, so a null argument leaves the
        // tracked state as it was.
        Param.RequireNotNull(oldItem, nameof(oldItem));
        Param.RequireNotNull(newItem, nameof(newItem));

        tracker.ReplaceItem(oldItem, newItem);
    }

    /// <summary>
    /// Copies the state from the other item collection tracker into this instance.
    /// This is used to preserve transations within a workflow, where a new collection instance will be created.
    /// </summary>
    /// <param name="other">The other item to copy from.</param>
    public void CopyStateFrom(MappedItemsViewModelBase<TItem, TMappedItem> other)
    {
        Param.RequireNotNull(other, nameof(other));

        // Only the other instance's tracker state is copied. Its MappedItems, selection and event
        // subscribers are not carried over.
        tracker.CopyStateFrom(other.tracker);
    }

    /// <summary>
    /// The tracker events are re-raised through the virtual On methods. Subscribers therefore see
    /// this view model as the sender, and subclasses can intercept the events.
    /// </summary>
    private void Tracker_ItemRemoved(object sender, ItemRemovedEventArgs<TItem> e)
    {
        OnItemRemoved(e);
    }

    private void Tracker_ItemAdded(object sender, ItemAddedEventArgs<TItem> e)
    {
        OnItemAdded(e);
    }

    private void Tracker_ItemChanged(object sender, ItemChangedEventArgs<TItem> e)
    {
        OnItemChanged(e);
    }

    private void Tracker_Changed(object sender, EventArgs e)
    {
        OnChanged(e);
    }

    /// <summary>
    /// Invoked when the selected items are changed.
    /// </summary>
    protected virtual void OnSelectedItemsChanged()
    {
    }

    /// <summary>
    /// Invoked when the selected items are deleted.
    /// </summary>
    protected virtual void OnItemsDeleted(IList<TMappedItem> items)
    {
    }

    /// <summary>
    /// Maps the specified item to its projected (mapped) version.
    /// </summary>
    /// <param name="item">The item to map.</param>
    /// <returns>The projected version of the item.</returns>
    protected abstract TMappedItem MapForward(TItem item);

    /// <summary>
    /// Maps the specified projection back to its original version.
    /// </summary>
    /// <param name="mappedItem">The projected item to convert back to the original version.</param>
    /// <returns>The item in its original form.</returns>
    protected abstract TItem MapBack(TMappedItem mappedItem);

    /// <summary>
    /// Raises the <see cref="Changed" /> event of the model 
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnChanged(EventArgs e)
    {
        // The null-conditional invoke makes raising the event a no-op when nothing is subscribed.
        Changed?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the <see cref="ItemAdded" /> event of the model 
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnItemAdded(ItemAddedEventArgs<TItem> e)
    {
        ItemAdded?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the <see cref="ItemRemoved" /> event of the model 
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnItemRemoved(ItemRemovedEventArgs<TItem> e)
    {
        ItemRemoved?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the <see cref="ItemChanged" /> event of the model 
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnItemChanged(ItemChangedEventArgs<TItem> e)
    {
        ItemChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Dump the modified items states.
    /// </summary>
    [Conditional("DEBUG")]
    public void DumpModifiedItems()
    {
        // Because of the Conditional attribute, calls to this method are dropped from builds
        // without DEBUG defined.
        foreach (var item in GetModifiedItems())
        {
            var originalState = tracker.GetOriginalItemState(item);
        }
    }
}
