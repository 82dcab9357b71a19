/*
 * Sets up a dataset tree item and passes visibility changes on to the owner's callback.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public abstract partial class DatasetTreeItemBase
    {
        protected DatasetTreeItemBase(string name, string iconClass, int? fillColour, Action onChanged, bool canCheck = true)
        {
            _name = name;
            _treeDisplayName = name;
            IconClass = iconClass;
            _fillColour = fillColour;
            _onChanged = onChanged;
            _canCheck = canCheck;
        }

        /// <summary>
        /// Sets the item's visibility (and its children's) and tells the owner.
        /// </summary>
        public void ValueChanged(bool value)
        {
            SetValue(value);
            // The owner's callback runs after SetValue and is skipped when none was given.
            _onChanged?.Invoke();
        }

        /// <summary>
        /// A null child list counts as zero children.
        /// </summary>
        private int GetChildrenCount() => _children?.Count ?? 0;
    }
}
