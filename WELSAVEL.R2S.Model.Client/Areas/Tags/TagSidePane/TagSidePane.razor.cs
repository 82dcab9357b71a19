/*
 * Shows the selected tag in a right-hand side pane. Whenever the bound TagId parameter differs
 * from the last one handled, it loads the tag, works out which tabs exist and where they sit,
 * builds breadcrumbs, records the tag in the tag cache and opens the panel. When TagId becomes
 * null, it clears the tag, tab and breadcrumbs. At startup it fills the project's tag-dataset and
 * asset-class icon lookups and subscribes to right-toolbar tab changes. Archiving, saving and
 * closing all end by resetting or replacing the selection through SetTagId, and archiving and
 * saving also refresh the viewer's tags.
 */
using Codify.Common.Extensions;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Annotations;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Model;
using WELSAVEL.R2S.R2SViewer.Core;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;



using Tag = WELSAVEL.R2S.Model.Tags.Tag;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagSidePane : ComponentBase, IDisposable
    {
        [CascadingParameter]
        public WELSAVEL.R2S.Model.Project CurrentProject { get; set; } = null!;

        [Parameter, EditorRequired]
        public RightToolbarTabState RightToolbarTabState { get; set; } = null!;

        [Inject]
        public TagCacheManager TagCacheManager { get; set; } = null!;

        /// <summary>
        /// The TagId last handled by OnParametersSetAsync. A re-render that passes the same TagId
        /// therefore does not reload the tag or reopen the panel.
        /// </summary>
        private TagId? lastSeenTagId;

        private TagId? PreviousTagId { get; set; }
        [Parameter]
        public TagId? TagId { get; set; }
        [Parameter]
        public EventCallback<TagId?> TagIdChanged { get; set; }
        private bool shouldRenderBlazor;
        public bool IsLegacyProject => CurrentProject?.IsLegacyProject ?? false;
        public bool IsBriletiaDocumentumEnabled { get; set; }
        private bool childrenListStartsOpen;
        public event EventHandler<TagId?>? TagIdChangedEvent;
        public event EventHandler? TagArchivedEvent;
        private bool annotationsListStartsOpen;
        /// <summary>
        /// True while the details tab's point selection tool is active; false when the tab or the
        /// tool is null.
        /// </summary>
        public bool IsBackDisabled => TagDetailsTab?.PointSelectionTool?.IsActive ?? false;

        public int ActiveTabIndex { get; set; }

        public Tag? CurrentTag { get => field; set => field = value; }

        /// <summary>
        /// Recomputed on every read by matching CurrentTag's dataset id against TagDatasets. It is
        /// null until the icon cache has loaded, or when no tag is selected.
        /// </summary>
        public TagDataset? TagDataset => TagDatasets?.FirstOrDefault(x => x.TagDatasetId == CurrentTag?.TagDatasetId);
        public TagDatasetSettings? TagDatasetSettings { get; set; }
        public IList<TagDataset>? TagDatasets { get; private set; }

        public IList<AssetClass>? AssetClasses { get; private set; }

        [Parameter, EditorRequired]
        public EventCallback<Vector3D> ProximityButtonClicked { get; set; }

        [Parameter, EditorRequired]
        public virtual ThreeViewer Viewer { get => field; set => field = value; }

        [Parameter, EditorRequired]
        public virtual ThreeViewer MinimapViewer { get => field; set => field = value; }

        [Parameter, EditorRequired]
        public AnnotationsSidePane? AnnotationsSidePane { get => field; set => field = value; }

        [Parameter, EditorRequired]
        public MeasurementSidePane? MeasurementSidePane { get => field; set => field = value; }

        [Parameter, EditorRequired]
        public Func<ViewMode?> GetViewMode { get; set; } = null!;

        [Inject]
        public ModalManager ModalManager { get => field; set => field = value; } = null!;

        [Inject]
        protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = null!;


        [Inject]
        protected ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; } = null!;

        [Inject]
        public IBriletiaDocumentumSource BriletiaDocumentumSource { get; set; } = null!;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

        public bool IsInitialised { get; set; }

        public bool IsOpen => Panel.IsOpen;


        public IList<TagBreadcrumbItem> BreadcrumbItems { get; set; } = [];
        public int TotalNumberOfVisibleTabs { get; set; }
        public int DocumentumTabIndex { get; set; }
        public int AttachmentTabIndex { get; set; }

        private WELSAVEL.R2S.Model.Client.Components.RightToolbarPanel panel = null!;

        public WELSAVEL.R2S.Model.Client.Components.RightToolbarPanel Panel { get => panel; set => panel = value; }

        public TagDetailsTab? TagDetailsTab { get; set; }

        private bool refreshing;

        public string? TagDatasetName => TagDataset?.DisplayName;

        public bool IsHierarchical => TagDataset?.IsHierarchical ?? false;
        public bool IsInCreateMode { get; private set; }
        public TagEditor TagEditor { get; set; } = null!;

        /// <summary>
        /// The last breadcrumb is the deepest path segment, or the tag itself when it has no path.
        /// With no breadcrumbs, the title falls back to the localised parent-tag summary text.
        /// </summary>
        public string Title => BreadcrumbItems?.LastOrDefault()?.Name ?? Loc[ModelClientStrings.TagsStrings.AccordionParentTagSummary];

        /// <summary>
        /// A null TagId resets the pane. An id that no longer resolves to a tag is turned back into
        /// a null selection through SetTagId instead of showing an empty pane.
        /// </summary>
        private async Task OnTagIdChanged()
        {
            if (TagId != null)
            {
                CurrentTag = await CurrentProject.Tags.GetTag(TagId.Value);

                if (CurrentTag is not null)
                {
                    // Tab settings are computed before breadcrumbs and before the panel opens, so
                    // the first render after opening already has the right tab indices.
                    await InitializeTagDatasetSettings();
                    CreateBreadcrumbs();
                    TagCacheManager.AddTag(TagId.Value);
                    OpenPanel();
                }
                else
                {
                    SetTagId(null);
                }
            }
            else
            {
                CurrentTag = null;
                ActiveTabIndex = 0;
                BreadcrumbItems.Clear();
            }
        }

        /// <summary>
        /// This is async void, so the caller gets control back before the save handling finishes
        /// and cannot observe its exceptions.
        /// </summary>
        public async void TagSaved(TagId tagId)
        {
            await OnNewTagSaved(tagId);
        }
    /// <summary>
    /// Set up some state that can only be created now that we have a project
    /// </summary>
    /// <returns></returns>
    private async Task InitializeTagDatasetSettings()
    {
        // This needs a non-null CurrentTag with a dataset id. OnTagIdChanged only calls it after
        // the tag has loaded.
        TagDatasetSettings = await CurrentProject.TagDatasets.GetTagDatasetSettings(CurrentTag.TagDatasetId.Value);
        // The design doc specifies which tabs should be available and the order for hierarchical and non hierarchical tag datasets.
        // The design doc specifies differently for legacy projects.
        TotalNumberOfVisibleTabs = 2;
        // Worked example: a non-legacy project with documentum enabled, attachments allowed and a
        // hierarchical dataset gives 2+1+1+1+1 = 6 visible tabs, DocumentumTabIndex 4 and
        // AttachmentTabIndex 5. A legacy project with none of these gives 2 tabs, and both indices
        // stay at 3.
        AttachmentTabIndex = 3;
        DocumentumTabIndex = 3;
        if (!IsLegacyProject)
        {
            TotalNumberOfVisibleTabs++;
            AttachmentTabIndex++;
            DocumentumTabIndex++;
        }

        if (IsBriletiaDocumentumEnabled)
        {
            TotalNumberOfVisibleTabs++;
            AttachmentTabIndex++;
        }

        if (TagDatasetSettings.CanManageAttachments)
        {
            TotalNumberOfVisibleTabs++;
        }

        if (IsHierarchical)
        {
            TotalNumberOfVisibleTabs++;
        }

        // If the user was on the attachments tab and the newly selected tag's dataset does not
        // allow attachments, the pane falls back to tab 0.
        if (ActiveTabIndex == AttachmentTabIndex)
        {
            if (!TagDatasetSettings.CanManageAttachments)
            {
                ActiveTabIndex = 0; // We always want to go back to the the Details tab if the active tab is changing.
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Clears the selection first, then notifies listeners, and only then reloads tags in the
    /// viewer so the archived tag no longer appears.
    /// </summary>
    public async Task OnTagArchived()
    {
        SetTagId(default);

        TagArchivedEvent?.Invoke(this, EventArgs.Empty);

        await Viewer.UpdateTags();

        StateHasChanged();
    }

    /// <summary>
    /// Opening does nothing here. Closing first cancels any pending point selection, using the
    /// create editor's tool when in create mode and otherwise the details tab's tool, and then
    /// clears the selection.
    /// </summary>
    public async Task ToggleOpenViewer(bool isOpen)
    {
        if (!isOpen)
        {
            if (IsInCreateMode)
            {
                IsInCreateMode = false;
                await (TagEditor?.PointSelectionTool?.Cancel() ?? Task.CompletedTask);
            }
            else if (TagDetailsTab?.PointSelectionTool is not null)
            {
                await (TagDetailsTab?.PointSelectionTool?.Cancel());
            }
            SetTagId(default);
        }
    }
    public async Task OnNewTagSaved(TagId tagId)
    {
        // After a save the pane leaves create mode and lands on tab 1 rather than the default tab
        // 0.
        ActiveTabIndex = 1;
        IsInCreateMode = false;

        // Important to call SetTagId since the Viewer does not refresh when
        // the ChildComponent is re-rendered. Calling SetTagId triggers
        // the HandleTagSelected method in TagViewerEvents and calls SelectTag
        // that will refresh the viewer and puts the viewer in Edit mode.

        SetTagId(tagId); //This is needed to set the parent Tags sidepane's TagId.

        await Viewer.UpdateTags();
        StateHasChanged();
    }

    /// <summary>
    /// Rebuilds BreadcrumbItems from the tag's full path, starting at the first ordinal occurrence
    /// of the "pd1" marker. Example: a path "x.pd1.A.B" gives segments "pd1", "A" and "B" at levels
    /// 0, 1 and 2. If the marker is absent, the tag alone becomes the only breadcrumb.
    /// </summary>
    private void CreateBreadcrumbs()
    {
        BreadcrumbItems.Clear();

        var level = 0;

        if (CurrentTag == null)
        {
            return;
        }

        var index = CurrentTag.ReconstituteFullPath().IndexOf("pd1", StringComparison.Ordinal);

        if (index == -1)
        {
            BreadcrumbItems.Add(new(CurrentTag));
        }
        else
        {
            var path = CurrentTag.ReconstituteFullPath()[index..];
            var segments = path.Split('.');

            for (var i = 0; i < segments.Length; i++)
            {
                // Navigation data comes only from the cached hierarchy, so a segment that is not
                // cached still gets a breadcrumb, with a null item, a count of 0 and no icon.
                var item = CurrentProject.Tags.GetCachedHierarchicalNavigationForMeta(segments[i]);

                var count = item?.HasLeafNodes ?? false ? item.LeafNodes.Count : 0;

                // A segment is marked active only when it matches the tag's short name and its
                // navigation data was found.
                var isActive = item is not null && segments[i] == CurrentTag.ShortName();

                var icon = item?.Icon;

                BreadcrumbItems.Add(new(segments[i], item, isActive, count, level, icon));

                level++;
            }
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await InitializeAsync();
    }

    /// <summary>
    /// Both icon caches load in parallel. The tab-change subscription is added only after both
    /// lookups are filled.
    /// </summary>
    private async Task InitializeAsync()
    {
        await Task.WhenAll(
            InitializeTagDatasetIconCache(),
            InitializeAssetClassIconCache());

        RightToolbarTabState.RightToolBarActiveTabChanged += OnRightToolBarActiveTabChanged;
    }

    private async Task InitializeTagDatasetIconCache()
    {
        await ProjectTagDatasetIconCache.Initialize(CurrentProject);

        TagDatasets = ProjectTagDatasetIconCache.ProjectTagDatasetLookup[CurrentProject.ProjectId];
    }

    private async Task InitializeAssetClassIconCache()
    {
        await ProjectAssetClassIconCache.Initialize(CurrentProject);

        AssetClasses = ProjectAssetClassIconCache.ProjectAssetClassLookup[CurrentProject.ProjectId];
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // On the first tag change, the documentum flag is fetched before OnTagIdChanged runs,
        // because the tab index calculation reads it. The flag is only fetched once TagId first
        // differs from null, since lastSeenTagId also starts as null.
        if (lastSeenTagId != TagId)
        {
            if (!IsInitialised)
            {
                IsBriletiaDocumentumEnabled = await BriletiaDocumentumSource.GetIsEnabled(CurrentProject.UrlSlug);
                IsInitialised = true;
            }

            // The id is recorded before the load, so a later parameter set with the same id skips
            // reloading even while this load is still running.
            lastSeenTagId = TagId;
            await OnTagIdChanged();

            shouldRenderBlazor = true;
        }
    }

    /// <summary>
    /// Reloads only CurrentTag; breadcrumbs and tab settings are left as they are. Overlapping
    /// calls are dropped rather than queued, and the finally block clears the flag even when GetTag
    /// throws.
    /// </summary>
    public async Task Refresh()
    {
        if (refreshing)
        {
            return;
        }

        refreshing = true;

        try
        {
            if (TagId != null)
            {
                CurrentTag = await CurrentProject.Tags.GetTag(TagId.Value);

                shouldRenderBlazor = true;
                StateHasChanged();
            }
        }
        finally
        {
            refreshing = false;
        }
    }

    /// <summary>
    /// Open the panel if it has loaded in. It happens in the background,
    /// so wait without blocking if it hasn't rendered in its panel yet.
    /// </summary>
    private async void OpenPanel()
    {
        try
        {
            int i;
            for (i = 0; Panel == null && i < 10; i++)
            {
                await Task.Delay(50);
            }

            if (Panel != null)
            {
                Panel.Open();
            }
            else
            {
                // This is reached only after all 10 attempts, so i is 10.
                Console.WriteLine($"TagSidePane unable to open a panel. Attempts: {i}");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"TagSidePane unable to open a panel. Exception: {e}");
        }
    }
}
