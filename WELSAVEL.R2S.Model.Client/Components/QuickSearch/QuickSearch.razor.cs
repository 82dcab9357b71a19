using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Interface;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using Majorsoft.Blazor.Components.Debounce;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class QuickSearch : ComponentBase, IAsyncDisposable
{
    #region Constants / Fields

    /// <summary>
    /// Allows one LoadTagsAsync search at a time.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new(1, 1);

    private DebounceService debounceService = null!;
    private ISet<int> currentTagDatasetIdInts = new HashSet<int>();
    private bool isUpdatingMetadataSchemas;
    private Virtualize<Tag>? virtualizeComponent;
    private TelerikMultiSelect<TagDataset, int> datasetMultiSelect;
    private CancellationTokenSource cts = new();
    private List<TagDataset> tagDatasetLookup = null!;
    private IList<MetadataFilterPresetName> metadatafilterPresetNames = null!;
    private TagFilterParameters? previousSearchFilter;
    private int previousTotalItemCount;
    /// <summary>
    /// Keyed by name and metadata type. It is handed to CacheFilterStates before each schema reload
    /// and emptied on project or preset change.
    /// </summary>
    private IDictionary<(string, MetadataType), MetadataFilter> metadataFilterStates = new Dictionary<(string, MetadataType), MetadataFilter>();
    private bool showLoadingOverlay;

    [Inject]
    public IDatasetState DatasetState { get; set; } = null!;

    [Inject] internal QuickSearchState QuickSearchState { get; set; } = null!;

    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    [Inject] protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = null!;

    [Inject] public OpenFileService OpenFileService { get; set; } = null!;

    [Inject]
    public virtual WELSAVEL.R2S.Core.Client.FeatureFlags.IFeatureFlags Features { get; set; } = null!;

    [CascadingParameter] public EditContext? CurrentEditContext { get; set; }
    [CascadingParameter] public Project CurrentProject { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public ThreeViewer.ThreeViewer Viewer { get; set; } = null!;

    [Parameter] public TagId? SelectedTagId { get; set; }

    [Parameter]
    [EditorRequired]
    public WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel.ProjectActiveTab ProjectActiveTab { get; set; } = null!;

    [Parameter]
    public EventCallback<TagId?> SelectedTagIdChanged { get; set; }

    internal bool HasSearchQuery { get; set; }

    internal bool ShouldShowHiddenDatasetWarning { get; set; }

    #endregion Constants / Fields

    #region Properties

    internal int ItemCount => QuickSearchState.Items?.Count() ?? 0;

    internal int TotalItemCount => QuickSearchState.Items?.TotalItemCount ?? 0;

    /// <summary>
    /// Null until the first render has filled tagDatasetLookup.
    /// </summary>
    public IEnumerable<TagDataset> TagDatasets => tagDatasetLookup;

    /// <summary>
    /// Counts kinds of criteria, not individual filters. For example, three metadata filters plus a
    /// search term give 2.
    /// </summary>
    public int FilterValueCount => (QuickSearchState.AnyMetadataFilterActive() ? 1 : 0) +
                                   (QuickSearchState.CheckedDatasets.Count == 0 ? 0 : 1) +
                                   (string.IsNullOrWhiteSpace(QuickSearchState.QuickSearchTerm) ? 0 : 1) +
                                   (QuickSearchState.WithPosition == true ? 1 : 0);

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    #endregion Properties

    #region Lifecycle Hooks

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs on every render. The cache load and event subscriptions below happen only on the
        // first one.
        await InitializeComponentAsync(firstRender);

        if (!firstRender)
        {
            return;
        }

        await ProjectTagDatasetIconCache.Initialize(CurrentProject);
        var validIds = ProjectTagDatasetIconCache.ProjectActiveTagDatasetLookup[CurrentProject.ProjectId];

        var tagDatasets = ProjectTagDatasetIconCache.ProjectTagDatasetLookup[CurrentProject.ProjectId];

        // Keeps only datasets that have an id listed as active for the project, sorted by name.
        tagDatasetLookup = tagDatasets.Where(d => d.TagDatasetId.HasValue && validIds.Contains(d.TagDatasetId.Value)).OrderBy(c => c.Name).ToList();

        metadatafilterPresetNames = await CurrentProject.MetadataFilterPresets.GetMetadataFilterPresetNames();

        // Each subscription here must have a matching removal in DisposeAsync.
        DatasetState.AssetClassSelectionChanged += OnStateChanges;
        DatasetState.LayerSelectionChanged += OnStateChanges;
        DatasetState.TagDatasetSelectionChanged += OnStateChanges;
        DatasetState.SearchResultsVisibilityChanged += OnStateChanges;
        DatasetState.DatasetStateSearchChanged += DatasetState_OnDatasetStateSearchChanged;
        QuickSearchState.FiltersChanged += QuickSearchState_FiltersChanged;
        QuickSearchState.MetadataFiltersCleared += QuickSearchState_MetadataFiltersCleared;
        QuickSearchState.PresetSaved += QuickSearchState_PresetSaved;

        StateHasChanged();
    }

    #endregion Lifecycle Hooks

    #region Event Handlers / Callbacks

    private async void QuickSearchState_FiltersChanged(object? o, EventArgs eventArgs)
    {
        await SearchAsync();
    }
    private async void QuickSearchState_PresetSaved(object? _, MetadataFilterPresetId presetId)
    {
        // Names are reloaded, and the new preset selected, only when the saved preset is not
        // already listed.
        if (!metadatafilterPresetNames.Any(p => p.MetadataFilterPresetId == presetId))
        {
            metadatafilterPresetNames =
                await CurrentProject.MetadataFilterPresets.GetMetadataFilterPresetNames();

            QuickSearchState.MetadataFilterPresetIdInt = presetId.Value;
        }

        StateHasChanged();
    }
    private async Task QuickSearchState_OnMetadataFilterPresetChanged(int? metadataPresetId)
    {
        // Null clears the preset and removes the filter parameters and whitelist from
        // DatasetState.
        if (metadataPresetId is null)
        {
            QuickSearchState.ClearMetadataFilterPreset();
            DatasetState.TagFilterParameters = null;
            DatasetState.TagIdWhiteList = null;
            ProjectActiveTab.ChildTabHasChanged();
        }
        else
        {
            QuickSearchState.MetadataFilters.Clear();
            QuickSearchState.MetadataFilterDescriptors.Clear();
            // Emptying the cached states keeps values from the previous filters from being applied
            // over the preset's values.
            metadataFilterStates.Clear();

            QuickSearchState.MetadataFilterPresetIdInt = metadataPresetId;

            // Renders the cleared filters before the preset is loaded.
            StateHasChanged();

            await UpdateMetadataFiltersPresetAndSearchAsync((MetadataFilterPresetId)metadataPresetId.Value);
        }
    }

    internal async Task QuickSearchState_OnTagDatasetSelectionChanged(object o)
    {
        // Anything other than a List<int>, including null, is treated as no selection. An
        // unchanged set triggers no reload.
        var selectedValues = (o as List<int> ?? []).ToSet();

        if (currentTagDatasetIdInts.SetEquals(selectedValues))
        {
            return;
        }

        currentTagDatasetIdInts = selectedValues;
        await UpdateMetadataFiltersAndSearchAsync();
    }

    internal void QuickSearchState_MetadataFiltersCleared(object? _, EventArgs e)
    {
        QuickSearchState.MetadataFilterPresetIdInt = null;
        QuickSearchState.IsMetadataFilterPresetOutOfDate = false;

    }

    private async void OnStateChanges(object? sender, CancellationTokenEventArgs cancellationTokenEventArgs)
    {
        await InitializeComponentAsync(false);
    }

    private async void OnStateChanges(object? sender, EventArgs e)
    {
        await SyncFilterWithStateChanges();
    }

    private async void DatasetState_OnDatasetStateSearchChanged(object? sender, DatasetStateSearchEventArgs e)
    {
        await InitializeComponentAsync(false);
    }

    private async void CurrentProject_MetadataFilterStateHasChanged(object? sender, EventArgs e)
    {
        // Searches only if the last search belongs to the current project.
        if (CurrentProject.ProjectId == QuickSearchState.LastSearchProjectId)
        {
            await SearchAsync();
        }
    }

    private async Task SyncFilterWithStateChanges()
    {
        await DetectProjectChanged();
        // DetectProjectChanged does not update LastSearchProjectId, so this still sees the project
        // change.
        if (QuickSearchState.LastSearchProjectId != CurrentProject.ProjectId)
        {
            ClearSearchState();
        }
    }

    /// <summary>
    /// Handles the selection change event for the TagId.
    /// </summary>
    /// <param name="tag">The selected Tag item.</param>
    private async Task HandleSelectionChanged(ITagCard tag)
    {
        // The view mode may be null when there is no viewer or view.
        await TagPositionHelper.NavigateToClosestAssetLookingAtTag(tag, CurrentProject, Viewer?.View?.ViewMode,
            NavigationManager);
    }

    #endregion Event Handlers / Callbacks

    #region Public  & Internal Methods

    internal async Task SearchAsync()
    {
        // Calls within 200 ms collapse into one refresh. This returns before the search runs.
        debounceService.Debounce(SearchAsyncInternal, TimeSpan.FromMilliseconds(200), false);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Retrieves a collection of tags matching the specified filters, stores them in the quick search state,
    /// and returns the total number of results.
    /// </summary>
    /// <param name="startIndex">The starting index within the result set.</param>
    /// <param name="count">The maximum number of items to return.</param>
    /// <param name="cancellationToken">Supports cooperative cancellation.</param>
    /// <returns>The total number of tags matching the provided filter criteria.</returns>
    internal async ValueTask<int> SearchAsync(int startIndex, int count, CancellationToken cancellationToken)
    {
        // Descriptors are rebuilt from the active filters on every page request.
        QuickSearchState.MetadataFilterDescriptors = GetMetadataFilterDescriptors();
        // Cancellation here, before the try, reaches the caller. Any exception inside the try,
        // cancellation included, returns 0 instead.
        cancellationToken.ThrowIfCancellationRequested();

        var async = false;

        if (ShouldShowLoadingOverlay(startIndex))
        {
            showLoadingOverlay = true;
        }

        StateHasChanged();

        var httpDefinition = new TagFilterParameters
        {
            StartIndex = startIndex,
            Count = count,
            TagDatasetIds = QuickSearchState.TagDatasetIds,
            SearchTerm = QuickSearchState.QuickSearchTerm,
            TagMetadataFilterDescriptors = QuickSearchState.MetadataFilterDescriptors,
            WithPosition = QuickSearchState.WithPosition
        };
        try
        {

            if (QuickSearchState.HasSearchCriteria())
            {
                DatasetState.OnDatasetSearchChanged(new DatasetStateSearchEventArgs(DatasetSearchEventSenderEnum.QuickSearch));
            }

            var hasMetadataDescriptorFilters =
                QuickSearchState.MetadataFilterDescriptors.Any();

            DatasetState.TagFilterParameters = httpDefinition;

            QuickSearchState.LastSearchProjectId = CurrentProject.ProjectId;

            // With no dataset and no search term there is nothing to query. The result is empty,
            // and the results-changed notice is sent here because the finally only sends it after
            // a real query.
            if ((QuickSearchState.TagDatasetIdInts == null || !QuickSearchState.TagDatasetIdInts.Any()) &&
                string.IsNullOrWhiteSpace(QuickSearchState.QuickSearchTerm))
            {
                QuickSearchState.Items = new OffsetCollection<Tag>(Array.Empty<Tag>(), 0, 0, 0);
                HasSearchQuery = false;
                DatasetSearchResultsChanged();

                return 0;
            }

            HasSearchQuery = true;
            QuickSearchState.Items =
                await CurrentProject.Tags.FindAll(httpDefinition, cancellationToken);

            if (!hasMetadataDescriptorFilters)
            {
                QuickSearchState.TagIdWhiteList = null;
                DatasetState.TagIdWhiteList = null;
            }
            else
            {
                // The whitelist covers every matching tag, not just this page. It is refetched
                // only when the total count, term, datasets or metadata filters differ from the
                // previous search; otherwise the last one is kept.
                if (QuickSearchState.Items.TotalItemCount != previousTotalItemCount ||
                    previousSearchFilter?.SearchTerm != QuickSearchState.QuickSearchTerm ||
                    !Enumerable.SequenceEqual(previousSearchFilter?.TagDatasetIds, QuickSearchState.TagDatasetIds) ||
                    !AreTagMetadataFiltersEqual(httpDefinition, previousSearchFilter))
                {
                    var tagIds = await CurrentProject.Context.Tags.FindAllTagIds(CurrentProject.ProjectId, httpDefinition, cancellationToken);
                    QuickSearchState.TagIdWhiteList = tagIds.ToHashSet();
                }

                DatasetState.TagIdWhiteList = QuickSearchState.TagIdWhiteList;

            }

            async = true;
            return QuickSearchState.Items.TotalItemCount;
        }
        catch (Exception)
        {
            return 0;
        }
        finally
        {
            if (async)
            {
                DatasetSearchResultsChanged();
            }

            // Recorded even when the search failed, so the next comparison is against this
            // attempt.
            previousSearchFilter = httpDefinition;
            previousTotalItemCount = QuickSearchState.Items?.TotalItemCount ?? 0;

            // Based only on the items of the current page.
            ShouldShowHiddenDatasetWarning = QuickSearchState.Items?.Any(t => t.IsHiddenDataset) ?? false;

            showLoadingOverlay = false;
            StateHasChanged();
        }
    }

    internal async Task ClearQuickSearchSelection()
    {
        QuickSearchState.QuickSearchTerm = string.Empty;

        await SearchAsync();
    }

    internal async Task InitializePage(TagQuickSearchRouteParameters? searchParams)
    {
        await UpdateMetadataFiltersAndSearchAsync();

        StateHasChanged();
    }

    public async ValueTask DisposeAsync()
    {
        DatasetState.AssetClassSelectionChanged -= OnStateChanges;
        DatasetState.LayerSelectionChanged -= OnStateChanges;
        DatasetState.TagDatasetSelectionChanged -= OnStateChanges;
        DatasetState.SearchResultsVisibilityChanged -= OnStateChanges;
        DatasetState.DatasetStateSearchChanged -= DatasetState_OnDatasetStateSearchChanged;
        QuickSearchState.FiltersChanged -= QuickSearchState_FiltersChanged;
        QuickSearchState.MetadataFiltersCleared -= QuickSearchState_MetadataFiltersCleared;
        QuickSearchState.PresetSaved -= QuickSearchState_PresetSaved;

        if (cts is not null)
        {
            await cts.CancelAsync();
            cts.Dispose();
        }

        semaphoreSlim.Dispose();
    }

    #endregion Public  & Internal Methods

    #region Private Methods

    private bool ShouldShowLoadingOverlay(int startIndex)
    {
        return true;
    }

    /// <summary>
    /// On the first render or a project change, the search is reset and the project id recorded so
    /// later calls skip the reset.
    /// </summary>
    private async Task InitializeComponentAsync(bool firstRender)
    {
        await DetectProjectChanged();
        if (firstRender ||
            QuickSearchState.LastSearchProjectId != CurrentProject.ProjectId)
        {
            ClearSearchState();
            QuickSearchState.LastSearchProjectId = CurrentProject.ProjectId;

            StateHasChanged();
        }
    }

    private async Task SearchAsyncInternal()
    {
        if (virtualizeComponent is not null)
        {
            await virtualizeComponent.RefreshDataAsync();
        }

        StateHasChanged();
    }

    private async ValueTask<ItemsProviderResult<Tag>> LoadTagsAsync(ItemsProviderRequest request)
    {
        // Gives rapid scroll requests time to be cancelled by Virtualize before they queue on the
        // semaphore.
        await Task.Delay(275);
        request.CancellationToken.ThrowIfCancellationRequested();

        // The wait itself is not cancellable, so the token is checked again once the lock is held.
        await semaphoreSlim.WaitAsync();
        try
        {
            request.CancellationToken.ThrowIfCancellationRequested();

            var totalItemCount = await SearchAsync(request.StartIndex, request.Count, request.CancellationToken);

            return new ItemsProviderResult<Tag>(QuickSearchState.Items, totalItemCount);
        }
        catch (OperationCanceledException)
        {
            // A cancelled request yields no items and a count of 0.
            return new ItemsProviderResult<Tag>(null!, 0);
        }
        finally
        {
            semaphoreSlim.Release();
        }
    }

    private async Task ExportToExcelAsync()
    {
        showLoadingOverlay = true;
        try
        {
            QuickSearchState.MetadataFilterDescriptors = GetMetadataFilterDescriptors();

            var exportDefinition = new TagFilterParameters
            {
                StartIndex = 0,
                Count = int.MaxValue,
                TagDatasetIds = QuickSearchState.TagDatasetIds,
                SearchTerm = QuickSearchState.QuickSearchTerm,
                TagMetadataFilterDescriptors = QuickSearchState.MetadataFilterDescriptors,
                WithPosition = QuickSearchState.WithPosition
            };

            var fileContent = await CurrentProject.Tags.ExportToExcelReport(exportDefinition);
            // The file name uses local time to the second.
            var fileName = $"R2S-Tag-Download-{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.xlsx";

            await OpenFileService.OpenFile(fileName, fileContent);
        }
        finally
        {
            showLoadingOverlay = false;
        }
    }

    private async Task UpdateMetadataFiltersAndSearchAsync()
    {
        // Schemas are reloaded before the debounced search is queued.
        await UpdateMetadataSchemasAsync();
        await SearchAsync();

        // With no dataset selected, the preset and all metadata filters are reset and the filter
        // panel is hidden.
        if (!currentTagDatasetIdInts.Any())
        {
            QuickSearchState.MetadataFilterPresetIdInt = null;
            QuickSearchState.ClearMetadataFilters(true);
            metadataFilterStates.Clear();

            QuickSearchState.FiltersVisible = false;
            QuickSearchState.SetMetadataFilterPreset(null);
            QuickSearchState.IsMetadataFilterPresetOutOfDate = false;
            ProjectActiveTab.ChildTabHasChanged();

        }

        QuickSearchState.OnQuickSearchChanged();
    }

    private async Task UpdateMetadataFiltersPresetAndSearchAsync(MetadataFilterPresetId metadataFilterPresetId)
    {
        var metadataFilterPreset = await CurrentProject.MetadataFilterPresets.GetMetadataFilterPreset(metadataFilterPresetId);
        QuickSearchState.IsMetadataFilterPresetOutOfDate = false;

        var validTagDatasetIds = new List<int>();

        QuickSearchState.WithPosition = metadataFilterPreset.WithPosition;

        // Preset datasets that are not among the project's active datasets are dropped and mark
        // the preset out of date.
        foreach (var selctedMetadataFilterPresetsTagDatasetId in metadataFilterPreset.TagDatasetIds)
        {
            if (TagDatasets.Any(d => d.TagDatasetId == selctedMetadataFilterPresetsTagDatasetId))
            {
                validTagDatasetIds.Add(selctedMetadataFilterPresetsTagDatasetId.Value);
            }
            else
            {
                QuickSearchState.IsMetadataFilterPresetOutOfDate = true;
            }
        }

        QuickSearchState.TagDatasetIdInts = validTagDatasetIds;
        currentTagDatasetIdInts = validTagDatasetIds.ToSet();

        // The schemas must be loaded before the loop below, which copies preset values onto the
        // filters built from them.
        await UpdateMetadataSchemasAsync();

        foreach (var presetFilter in metadataFilterPreset.MetadataFilters)
        {
            // Filters are matched by column name. A preset filter with no matching column is
            // skipped and marks the preset out of date.
            var currentMetadataFilter = QuickSearchState.MetadataFilters.FirstOrDefault(m =>
                m.MetadataDefinition.GetMetadataColumnName() == presetFilter.MetadataDefinition.GetMetadataColumnName());

            if (currentMetadataFilter is not null)
            {
                currentMetadataFilter.Operator = presetFilter.Operator;
                currentMetadataFilter.Value = presetFilter.Value;
                currentMetadataFilter.Value2 = presetFilter.Value2;
                currentMetadataFilter.DateTimeMetadataFilterProperties = presetFilter.DateTimeMetadataFilterProperties;
            }
            else
            {
                QuickSearchState.IsMetadataFilterPresetOutOfDate = true;
            }
        }

        // The preset's filter list is replaced by the filters that are actually active before it
        // is stored.
        metadataFilterPreset.MetadataFilters = QuickSearchState.ActiveMetadataFilters.ToList();

        QuickSearchState.SetMetadataFilterPreset(metadataFilterPreset);
        await SearchAsync();

        if (!QuickSearchState.FiltersVisible)
        {
            ToggleFilterVisiblity();
        }
        else
        {
            ProjectActiveTab.ChildTabHasChanged();
        }
    }

    private async Task UpdateMetadataSchemasAsync()
    {
        try
        {
            isUpdatingMetadataSchemas = true;
            // Runs before the filter list is cleared or replaced, so it sees the current filters.
            QuickSearchUtility.CacheFilterStates(QuickSearchState.MetadataFilters, metadataFilterStates);

            // TagDatasetIdInts must not be null here. An empty selection clears the filters and
            // both whitelists without a server call.
            if (!QuickSearchState.TagDatasetIdInts.Any())
            {
                QuickSearchState.MetadataFilters.Clear();
                QuickSearchState.TagIdWhiteList = null;
                DatasetState.TagIdWhiteList = null;
                return;
            }

            var tagDatasetMetadataSchemas =
                await CurrentProject.Context.TagDatasetMetadataSchemas.GetSchemasForTagDatasetIds(
                    QuickSearchState.TagDatasetIds);

            QuickSearchState.MetadataFilters = tagDatasetMetadataSchemas.Select(QuickSearchUtility.DeserializeFilter).ToList();
        }
        finally
        {
            // Reset on every exit, including the early return and exceptions.
            isUpdatingMetadataSchemas = false;
        }
    }

    private Task ToggleIsAssetHotspotsVisibleOverride(bool value)
    {
        var old = DatasetState.IsAssetHotspotsVisibleOverride;
        DatasetState.IsAssetHotspotsVisibleInModel = value;
        // The override follows the value only while quick-search results are shown in the model.
        // Otherwise it is forced to true.
        DatasetState.IsAssetHotspotsVisibleOverride = DatasetState.IsQuickSearchResultsVisibleInModel ? value : true;

        // The viewer is notified only when the override actually changes.
        if (old != DatasetState.IsAssetHotspotsVisibleOverride)
        {
            AssetVisibilityChanged();
        }

        return Task.CompletedTask;
    }

    private async Task ToggleSearchResultsVisibility(bool value)
    {
        // Cancels work started by the previous toggle. The new token is then used by this toggle
        // and by later result notices.
        await cts.CancelAsync();
        cts.Dispose();
        cts = new CancellationTokenSource();

        DatasetState.ToggleSearchResultsVisibility(value, cts.Token);

        await ToggleIsAssetHotspotsVisibleOverride(DatasetState.IsAssetHotspotsVisibleInModel);
    }
    #endregion Private Methods

    private void ClearSearchState()
    {
    }
}
