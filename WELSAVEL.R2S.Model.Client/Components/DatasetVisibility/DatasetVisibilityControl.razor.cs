/*
 * Builds the visibility trees for a project's map tag datasets, map task datasets, asset classes
 * and surveys, and passes each checkbox change to the injected dataset state. On initialisation it
 * subscribes to the state's reset event and loads every tree, and each later reset reloads them
 * all. Loading first fetches the active tag datasets once, then runs four loaders in parallel,
 * each of which prepares its icon cache, builds visibility models and wraps them in tree items
 * whose callbacks call the matching DatasetState setter. Aggregate properties report whether a
 * whole tree is visible or only partly selected, for the group-level checkboxes.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Core.DataTransfer;
using Telerik.SvgIcons;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetVisibilityControl : ComponentBase
{
    /// <summary>
    /// Supplies per-asset-class icon names. LoadAssetClasses and LoadSurveys initialise it for the
    /// current Project before any tree is built.
    /// </summary>
    [Inject] protected ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; } = null!;
    /// <summary>
    /// Supplies tag and task dataset icons and fill colours. Both dataset loaders initialise it
    /// before reading from it.
    /// </summary>
    [Inject] protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = null!;
    [Inject] private IJSRuntime jsRuntime { get; set; } = null!;

    /// <summary>
    /// Receives every visibility change made through the trees and raises DatasetReset, which
    /// rebuilds them all.
    /// </summary>
    [EditorRequired, Parameter] public IDatasetState DatasetState { get; set; } = null!;

    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
    [CascadingParameter] public Project Project { get; set; } = null!;

    private CancellationTokenSource cts = null!;

    protected override async Task OnInitializedAsync()
    {
        // Every reset of the dataset state reruns LoadData, so the trees always reflect freshly
        // fetched data rather than patched copies.
        DatasetState.DatasetReset += async (s, e) => await DatasetState_DatasetReset(s, e);
        await LoadData();
    }

    private bool showControls;

    private async Task LoadData()
    {
        // The flag is cleared and a render is requested once the new lists are in place, then it
        // is set and a second render follows. Markup that depends on showControls therefore goes
        // through one pass with it off before it is switched back on.
        showControls = false;
        await LoadLayers();
        StateHasChanged();
        showControls = true;
        StateHasChanged();
    }

    /// <summary>
    /// Shared input for LoadTagDatasets and LoadTaskDatasets, which each filter it by dataset type.
    /// It must be assigned before either of them runs.
    /// </summary>
    public IList<TagDatasetName> AllTagsAndTasksDatasets { get; set; }
    public List<IDatasetTreeItem>? TagDatasets { get; set; }
    public List<IDatasetTreeItem>? TaskDatasets { get; set; }
    public List<IDatasetTreeItem>? AssetClasses { get; set; }
    public List<IDatasetTreeItem>? Surveys { get; set; }
    public List<IDatasetTreeItem>? Annotations { get; set; }

    private async Task LoadLayers()
    {
        // This is awaited before the parallel loaders start, because the tag and task loaders read
        // this list as soon as they begin.
        AllTagsAndTasksDatasets = await Project.TagDatasets.GetAllActive();
        // The four loaders run concurrently, and each assigns only its own tree property. Both tag
        // and task loaders initialise the same tag icon cache.
        await Task.WhenAll(
            LoadTagDatasets(),
            LoadTaskDatasets(),
            LoadAssetClasses(),
            LoadSurveys());
    }

    private async Task LoadAssetClasses()
    {
        await ProjectAssetClassIconCache.Initialize(Project);
        var assetClasses = await Project.AssetClasses.GetAllActive();
        var dict = ToDatasetVisibilityModel(assetClasses);

        AssetClasses = ToAssetClassTree(dict);
    }

    /// <summary>
    /// While a tree is still null, before its first load, both the checked and the indeterminate
    /// properties report false.
    /// </summary>
    public bool IsAllAssetClassesChecked => AssetClasses != null && AssetClasses.TreeSelect(x => x.IsVisible ?? false);
    public bool IsAssetsIndeterminate => AssetClasses != null && AssetClasses.IsIndeterminate();

    public List<IDatasetTreeItem> ToAssetClassTree(IDictionary<AssetClassDataset, DatasetVisibilityModel<IId>> assetClasses)
    {
        // Each AssetType becomes one parent node, and the asset classes of that type become its
        // children.
        var assetClassGroups = assetClasses.GroupBy(x => x.Key.AssetType);

        var returnList = new List<IDatasetTreeItem>();

        foreach (var assetClass in assetClassGroups)
        {
            var assetTypeTreeItem = new AssetTypeTreeItem(assetClass.Key
                                                        , assetClass.Key.GetDescription()
                                                        , AssetTypeIconHelper.GetAssetTypeIconResourceName(assetClass.Key)
                                                        , AssetClassVisibilityChanged);

            IList<IDatasetTreeItem> items = new List<IDatasetTreeItem>();

            foreach (var item in assetClass)
            {
                // The icon is the class's cached icon, falling back to its asset type's icon when
                // the cache returns null. No colour is given, and the setter casts the identifier
                // back to AssetClassId.
                items.Add(new IdTreeItem(item.Value
                                        , item.Key.Name
                                        , ProjectAssetClassIconCache.GetIconResourceName((AssetClassId)item.Value.Identifier)
                                                                ?? AssetTypeIconHelper.GetAssetTypeIconResourceName(assetClass.Key)
                                        , null
                                        , AssetClassVisibilityChanged
                                        , (id, value)
                                            => DatasetState.SetAssetClassVisibility((AssetClassId)id, value)));
            }

            // Children are sorted by display name, and the parents are sorted the same way on
            // return.
            assetTypeTreeItem.Items = items.OrderBy(a => a.TreeDisplayName).ToList();
            returnList.Add(assetTypeTreeItem);
        }

        return returnList.OrderBy(i => i.TreeDisplayName).ToList();
    }

    public bool IsAllTagDatasetsChecked => TagDatasets != null && TagDatasets.TreeSelect(x => x.IsVisible ?? false);
    public bool IsTagsIndeterminate => TagDatasets != null && TagDatasets.IsIndeterminate();

    private async Task LoadTagDatasets()
    {
        await ProjectTagDatasetIconCache.Initialize(Project);
        // Only MapTag entries are passed in, so the second type filter inside
        // ToTagDatasetVisibilityModel removes nothing here.
        var dict = ToTagDatasetVisibilityModel(AllTagsAndTasksDatasets
                                                .Where(td => td.TagDatasetType == R2SViewerTagDatasetTypeDictionary.MapTag
                                                )
                                                .ToList()); ;
        TagDatasets = ToTagDatasetTree(dict);
    }

    public IDictionary<TagDatasetName, DatasetVisibilityModel<IId>> ToTagDatasetVisibilityModel(IList<TagDatasetName> tagDatasets)
    {
        foreach (var tagDataset in tagDatasets)
        {
            // The default visibility of every entry in the input list is pushed before filtering.
            // An entry with a null TagDatasetId throws here.
            UpdateTagDataset(tagDataset.TagDatasetId!.Value, tagDataset.IsShownByDefault);
        }

        // The dictionary is keyed on the TagDatasetName instances, so two entries that compare
        // equal would make ToDictionary throw. Each model starts from IsShownByDefault.
        return tagDatasets
                .Where(td => td.TagDatasetType == R2SViewerTagDatasetTypeDictionary.MapTag)
                .ToDictionary(x => x, x => new DatasetVisibilityModel<IId>(x.IsShownByDefault, x.TagDatasetId!));
    }

    public List<IDatasetTreeItem> ToTagDatasetTree(IDictionary<TagDatasetName, DatasetVisibilityModel<IId>> tagDatasets)
    {
        var returnList = new List<IDatasetTreeItem>();

        foreach (var tag in tagDatasets)
        {
            // The tag list is flat and unsorted, following the dictionary's enumeration order.
            // Each item takes its icon and fill colour from the tag dataset cache.
            returnList.Add(new IdTreeItem(tag.Value
                                        , tag.Key.Name
                                        , ProjectTagDatasetIconCache.GetIconResourceName((TagDatasetId)tag.Value.Identifier)
                                        , ProjectTagDatasetIconCache.GetTagDatasetColours((TagDatasetId)tag.Value.Identifier).FillColour
                                        , TagDatasetVisibilityChanged
                                        , (id, value)
                                            => DatasetState.SetTagDatasetVisibility((TagDatasetId)id, value)));
        }

        return returnList;
    }

    public bool IsAllTasksDatasetsChecked => TaskDatasets != null && TaskDatasets.TreeSelect(x => x.IsVisible ?? false);
    public bool IsTasksIndeterminate => TaskDatasets != null && TaskDatasets.IsIndeterminate();

    private async Task LoadTaskDatasets()
    {
        await ProjectTagDatasetIconCache.Initialize(Project);
        var dict = ToTaskDatasetVisibilityModel(AllTagsAndTasksDatasets
                                                .Where(td => td.TagDatasetType == R2SViewerTagDatasetTypeDictionary.MapTask
                                                )
                                                .ToList()); ;
        // Mirrors the tag loader, but keeps only MapTask entries and routes changes to
        // SetTaskDatasetVisibility.
        TaskDatasets = ToTaskDatasetTree(dict);
    }

    public IDictionary<TagDatasetName, DatasetVisibilityModel<IId>> ToTaskDatasetVisibilityModel(IList<TagDatasetName> taskDatasets)
    {
        foreach (var taskDataset in taskDatasets)
        {
            // As with tags, defaults are pushed for every input entry, and a null id throws.
            UpdateTaskDataset(taskDataset.TagDatasetId!.Value, taskDataset.IsShownByDefault);
        }

        return taskDatasets
                .Where(td => td.TagDatasetType == R2SViewerTagDatasetTypeDictionary.MapTask)
                .ToDictionary(x => x, x => new DatasetVisibilityModel<IId>(x.IsShownByDefault, x.TagDatasetId!));
    }

    public List<IDatasetTreeItem> ToTaskDatasetTree(IDictionary<TagDatasetName, DatasetVisibilityModel<IId>> tagDatasets)
    {
        var returnList = new List<IDatasetTreeItem>();

        foreach (var tag in tagDatasets)
        {
            returnList.Add(new IdTreeItem(tag.Value
                                        , tag.Key.Name
                                        , ProjectTagDatasetIconCache.GetIconResourceName((TagDatasetId)tag.Value.Identifier)
                                        , ProjectTagDatasetIconCache.GetTagDatasetColours((TagDatasetId)tag.Value.Identifier).FillColour
                                        , TaskDatasetVisibilityChanged
                                        , (id, value)
                                            => DatasetState.SetTaskDatasetVisibility((TagDatasetId)id, value)));
        }

        return returnList;
    }

    /// <summary>
    /// The event subscription awaits this inside an async lambda, so the reload is not awaited by
    /// whatever raises DatasetReset.
    /// </summary>
    private async Task DatasetState_DatasetReset(object? s, EventArgs e) => await LoadData();

    public bool IsAllSurveysVisible => Surveys != null && Surveys.TreeSelect(x => x.IsVisible ?? false);
    public bool IsSurveysIndeterminate => Surveys != null && Surveys.IsIndeterminate();

    private async Task LoadSurveys()
    {
        // Survey icons come from AssetTypeIconHelper, yet this loader still initialises the asset
        // class icon cache.
        await ProjectAssetClassIconCache.Initialize(Project);
        var surveys = await Project.Surveys.GetAll();
        var surveyVMs = ToSurveyDatasetVisibilityModel(surveys);

        Surveys = ToSurveyTree(surveyVMs);
    }

    public List<IDatasetTreeItem> ToSurveyTree(IDictionary<Survey, DatasetVisibilityModel<IId>> surveys)
    {
        // Surveys are grouped by SurveyYear, with one parent node per year.
        var surveyLabels = surveys.GroupBy(x => x.Key.SurveyYear);

        var returnList = new List<IDatasetTreeItem>();

        foreach (var surveyGroup in surveyLabels)
        {
            // Every member of a group shares the group's key, so the first item's year equals
            // surveyGroup.Key. A year of 0 is shown as "No Year".
            var surveyYear = surveyGroup.First().Key.SurveyYear;

            var surveyYearItem = new SurveyYearTreeItem(surveyGroup.Key
                                                        , surveyYear != 0 ? surveyYear.ToString() : "No Year"
                                                        , AssetTypeIconHelper.GetAssetTypeIconResourceName(AssetType.SeismicSurvey)
                                                        , SurveyVisibilityChanged);

            IList<IDatasetTreeItem> items = new List<IDatasetTreeItem>();

            // Within a year the newest survey by Date comes first, and the order is kept as given,
            // unlike the asset class children.
            foreach (var survey in surveyGroup.OrderByDescending(i => i.Key.Date))
            {
                items.Add(new IdTreeItem(survey.Value
                                        , survey.Key.Name
                                        , AssetTypeIconHelper.GetAssetTypeIconResourceName(AssetType.SeismicSurvey)
                                        , null
                                        , SurveyVisibilityChanged
                                            , (id, value) => DatasetState.SetSurveyVisibility((SurveyId)id, value)));
            }

            surveyYearItem.Items = items.ToList();

            returnList.Add(surveyYearItem);
        }

        // Parents are ordered by descending label text rather than by number, so with the default
        // string comparison "No Year" comes before "2021", which comes before "2019".
        return returnList.OrderByDescending(i => i.TreeDisplayName).ToList();
    }

    /// <summary>
    /// Like the other aggregates, this reports false while Annotations is null.
    /// </summary>
    public bool AllAnnotationsVisible => Annotations != null && Annotations.TreeSelect(x => x.IsVisible ?? false);
    public bool AllAnnotationsIndeterminate => Annotations != null && Annotations.IsIndeterminate();
}
