/*
 * Shows a tree of tags for a side pane: the current tag's ancestors, each with its children, plus
 * the dataset's top-level tags. OnParametersSetAsync reloads that tree only when the tag or
 * dataset changes, and otherwise re-expands the existing items. LoadHierarchy and loadAncestor
 * build Items from the bottom up. OnTagsExpanded loads a node's children the first time it is
 * opened. A flag set during loading makes OnAfterRenderAsync scroll the tree to the current tag
 * once.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Interface;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagHierarchyTab : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public IJSRuntime JSRuntime { get; set; }
        [CascadingParameter]
        public Project CurrentProject { get; set; }

        [Parameter, EditorRequired]
        public Tag CurrentTag { get; set; }

        [Parameter, EditorRequired]
        public TagDataset CurrentDataset { get; set; }

        [Parameter, EditorRequired]
        public Func<ViewMode?> GetViewMode { get; set; }

        [Parameter, EditorRequired]
        public EventCallback<TagId?> ChangeTag { get; set; }
        [Parameter, EditorRequired]
        public EventCallback<TagId?> ChangeTagGoToChildren { get; set; }

        /// <summary>
        /// The tag and dataset last loaded, compared against the parameters to decide whether the
        /// tree must be rebuilt.
        /// </summary>
        private TagId tagId;
        private TagDatasetId tagDatasetId;
        /// <summary>
        /// Ends as the topmost ancestor reached by loadAncestor, or null if the current tag has no
        /// parent.
        /// </summary>
        private TagId? rootTagId;
        /// <summary>
        /// Set when the tree changes; OnAfterRenderAsync clears it and scrolls once.
        /// </summary>
        private bool treeNeedsToScroll;
        /// <summary>
        /// Any sibling list longer than this is passed through GetOffsetOfTags instead of being
        /// added in full.
        /// </summary>
        private int maxChildrenToShow = 200;

        public bool HasBeenLoadedAtLeastOnce { get; set; }
        public bool IsLoading { get; set; }

        public IList<ITagHierarchyItem> Items { get; private set; }
        public IEnumerable<object> ExpandedItems { get; private set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Nothing is done when the tag id is unchanged or the new tag has no id, so re-renders
            // with the same tag keep the tree as it is.
            if (!tagId.Equals(CurrentTag.TagId))
            {
                if (CurrentTag.TagId.HasValue)
                {
                    tagId = CurrentTag.TagId.Value;
                    // With the same dataset already loaded, the tree is reused. A root tag (no
                    // parent) only collapses everything.
                    if (HasBeenLoadedAtLeastOnce && tagDatasetId == CurrentDataset.TagDatasetId.Value)
                    {
                        CollapseAllTags();
                        if (CurrentTag.ParentTag != null)
                        {
                            // The tag may be missing from Items, for example when it fell outside
                            // a trimmed sibling list; then the tree is rebuilt.
                            if (Items.Where(x => x.TagId == CurrentTag.TagId).FirstOrDefault() != null)
                            {
                                treeNeedsToScroll = true;
                                ExpandTag(CurrentTag.ParentTag.TagId.Value);
                                ExpandedItems = Items.Where(x => x.IsExpanded).ToList();
                            }
                            else
                            {
                                await LoadHierarchy();
                            }
                        }
                    }
                    else
                    {
                        // The dataset id is stored before loading, so a later tag change in this
                        // dataset takes the reuse path.
                        tagDatasetId = CurrentDataset.TagDatasetId.Value;
                        await LoadHierarchy();
                    }
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (CurrentTag?.TagId != null && treeNeedsToScroll)
            {
                treeNeedsToScroll = false;
                await ScrollTreeToCurrentTag();
            }
        }

        private async Task LoadHierarchy()
        {
            IsLoading = true;
            // Reset so that a tag without a parent offsets the top level around itself, not around
            // a stale ancestor.
            rootTagId = null;
            Items = new List<ITagHierarchyItem>();
            if (CurrentTag.ParentTag != null)
            {
                await loadAncestor(CurrentTag.ParentTag.TagId.Value, CurrentTag.TagId.Value);
            }
            // The null argument requests the dataset's top-level tags. They are added after the
            // ancestor levels.
            var children = await CurrentProject.Tags.GetTagsForDataset(CurrentProject.ProjectId, CurrentDataset.TagDatasetId.Value, null);
            if (children.Count() > maxChildrenToShow)
            {
                // The top-level window centres on the ancestor at the top of the path, so the
                // path's root stays in the list. For a root tag, it centres on the tag itself.
                TagId tagToOffset = rootTagId ?? CurrentTag.TagId.Value;
                Items = Items.Union(GetOffsetOfTags(children.ToList(), null, tagToOffset)).ToList();
            }
            else
            {
                Items = Items.Union(children).ToList();
            }

            if (CurrentTag.ParentTag != null)
            {
                ExpandTag(CurrentTag.ParentTag.TagId.Value);
                ExpandedItems = Items.Where(x => x.IsExpanded).ToList();
            }

            treeNeedsToScroll = true;
            IsLoading = false;
            HasBeenLoadedAtLeastOnce = true;
        }

        /// <summary>
        /// Recurses upward. At each level it adds that tag's children, trimmed around the child on
        /// the path to the current tag. A null lookup stops the walk.
        /// </summary>
        private async Task loadAncestor(TagId tagId, TagId childTagToOffsetTo)
        {
            var parentTag = await CurrentProject.Tags.GetTag(tagId);
            if (parentTag != null)
            {
                rootTagId = tagId;
                AddChildrenToList(parentTag, childTagToOffsetTo);
                if (parentTag.ParentTag != null)
                {
                    await loadAncestor(parentTag.ParentTag.TagId.Value, parentTag.TagId.Value);
                }
            }
        }

        private void AddChildrenToList(Tag newTag, TagId? childTagToOffsetTo)
        {
            if (newTag.Children == null || !newTag.Children.Any())
            {
                return;
            }
            foreach (var c in newTag.Children)
            {
                // Links each child to its parent node before it is merged into the flat Items
                // list.
                c.ParentTagId = newTag.TagId.Value;
            }

            if (newTag.Children.Count() > maxChildrenToShow)
            {
                Items = Items.Union(GetOffsetOfTags(newTag.Children.ToList(), newTag.TagId.Value, childTagToOffsetTo)).ToList();
            }
            else
            {
                Items = Items.Union(newTag.Children).ToList();
            }
        }

        private void CollapseAllTags()
        {
            foreach (var item in Items)
            {
                item.IsExpanded = false;
            }
            ExpandedItems = Items.Where(x => x.IsExpanded).ToList();
        }

        /// <summary>
        /// Loads a node's children on its first expansion only; AreChildrenLoaded stops repeat
        /// fetches. If the lookup returns null, the flag stays false, so the next expansion tries
        /// again.
        /// </summary>
        private async Task OnTagsExpanded(TreeViewExpandEventArgs args)
        {
            TagChild item = (TagChild)args.Item;
            item.IsExpanded = args.Expanded;
            if (args.Expanded && !item.AreChildrenLoaded)
            {
                var tag = await CurrentProject.Tags.GetTag(item.TagId.Value);
                if (tag != null)
                {
                    AddChildrenToList(tag, null);
                    item.AreChildrenLoaded = true;
                }
            }
            // Rebuilt after each change so the tree's expanded state matches the items' IsExpanded
            // flags.
            ExpandedItems = Items.Where(x => x.IsExpanded).ToList();
        }

        private async Task ScrollTreeToCurrentTag()
        {
            await Task.Delay(300);
            // Waits 300 ms, then asks the JavaScript function scrollTreeToItem to scroll to the
            // element with id TagCard- followed by the current tag id.
            await JSRuntime.InvokeVoidAsync("scrollTreeToItem", $"TagCard-{CurrentTag.TagId}");
        }

        private async Task GotoTagView(ITagCard tag)
        {
            await TagPositionHelper.NavigateToClosestAssetLookingAtTag(tag, CurrentProject, GetViewMode(), NavigationManager);
        }
        #region Localisation

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        #endregion
    }
}
