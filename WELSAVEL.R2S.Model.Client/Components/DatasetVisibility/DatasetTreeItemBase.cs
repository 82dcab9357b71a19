/*
 * Two kinds of dataset tree code: event arguments reporting which search sender changed and
 * whether filtering still applies, and an abstract base for tree items holding name, display name,
 * icon, fill colour, expansion state, children and checkability. Derived items supply the Id, the
 * checked state and how a value is set.
 */
using System;
using Codify.Common;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public class DatasetStateSearchEventArgs : EventArgs
    {
        private DatasetSearchEventSenderEnum _searchSender;

        public DatasetSearchEventSenderEnum SearchSender { get => _searchSender; set => _searchSender = value; }

        /// <summary>
        /// Read-only view of the same field SearchSender reads and writes.
        /// </summary>
        public DatasetSearchEventSenderEnum SearchEventSender => _searchSender;

        /// <summary>
        /// Whether the search that changed still filters anything.
        /// </summary>
        public bool HasFilteringConstraints { get; set; }

        /// <summary>
        /// Callers that omit the flag report no remaining filter.
        /// </summary>
        public DatasetStateSearchEventArgs(DatasetSearchEventSenderEnum searchSender, bool hasFilteringConstraints = false)
        {
            _searchSender = searchSender;
            HasFilteringConstraints = hasFilteringConstraints;
        }
    }
    public abstract partial class DatasetTreeItemBase : IDatasetTreeItem
    {
        public abstract int Id { get; }
        public IDatasetTreeItem ParentTreeItem { get; set; }
        /// <summary>
        /// Computed on each read by GetChildrenCount rather than from the Items list.
        /// </summary>
        public int Count => GetChildrenCount();

        private Action _onChanged;
        private IDatasetTreeItem _treeParentItem;
        private readonly string _name;
        private readonly string _treeDisplayName;
        private readonly int? _fillColour;
        private bool _expanded;
        private IList<IDatasetTreeItem> _children;
        private readonly bool _canCheck;

        public string Name => _name;
        /// <summary>
        /// TreeView item display name
        /// </summary>
        public string TreeDisplayName => _treeDisplayName;
        public string IconClass { get; }
        public int? FillColour => _fillColour;
        public bool Expanded { get => _expanded; set => _expanded = value; }

        /// <summary>
        /// A null list gives a null count, which compares as false, so null and empty lists both
        /// report no children.
        /// </summary>
        public bool HasChildren => _children?.Count > 0;

        public IList<IDatasetTreeItem> Items { get => _children; set => _children = value; }

        public abstract bool IsChecked { get; }

        /// <summary>
        /// Derived items may override this to show a partly checked state.
        /// </summary>
        public virtual bool IsIndeterminate => false;

        public bool CanCheck => _canCheck;

        public abstract void SetValue(bool value);
    }
}
