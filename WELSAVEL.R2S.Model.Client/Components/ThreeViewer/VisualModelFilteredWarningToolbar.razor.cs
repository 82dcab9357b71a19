/*
 * Works out from DatasetState whether any filter is applied to the view, and offers a confirmed
 * reset of all filters. ResetFilters asks through the prompt dialog service. On confirmation it
 * restores defaults using the project's active tag datasets, keeps the two hotspot grouping
 * settings, and re-enables quick-search results. It then raises the asset, tag-and-task and layer
 * visibility changes before OnDatasetReset.
 */
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.PositionSearch;
using WELSAVEL.R2S.Model.Client.Components.QuickSearch;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Threading;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class VisualModelFilteredWarningToolbar : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [CascadingParameter]
    public Project Project { get; set; }

    [Inject]
    public IDatasetState DatasetState { get; set; }

    [Inject]
    public virtual PositionSearchState PositionSearchState { get; set; }

    [Inject]
    internal QuickSearchState QuickSearchState { get; set; }

    [Inject]
    public ModalManager ModalManager { get => modalManager; set => modalManager = value; }

    [Inject]
    public PromptDialogService PromptDialogService { get; set; }

    private ModalManager modalManager;

    private byte[] defaultDatasetState;
    private CancellationTokenSource cts;



    public bool WarningVisible { get; private set; } = false;
    public bool ModalManagerTrue { get => ModalManager != null; }
    /// <summary>
    /// The ?. with == true makes a null DatasetState count as unfiltered. Otherwise this is true as
    /// soon as any one of the layer, camera-position, asset, responsibility or tag filters is
    /// applied.
    /// </summary>
    public bool ViewHasFilters { get => DatasetState?.IsLayerFilterApplied == true || DatasetState?.IsCameraPositionFilterApplied == true || DatasetState?.IsAssetFilterApplied == true || DatasetState?.IsResponsibilityFilterApplied == true || DatasetState?.IsTagFilterApplied == true; }

    private async Task ResetFilters()
    {
        // Returns false when the user declines, and in that case nothing in DatasetState is
        // touched.
        var reset = await PromptDialogService.ShowWarningMessageBoxAsync(ModelClientStrings.ConfirmClearFilterDialogTitle, ModelClientStrings.ConfirmClearFilterDialogText, "Clear Filters");
        if (reset)
        {
            // Read before SetFromDefaults and written back afterwards, so the user's grouping
            // choices survive the reset whatever the defaults say.
            bool isAssetHotspotGroupingEnabled = DatasetState.IsAssetHotspotGroupingEnabled;
            bool isTagHotspotGroupingEnabled = DatasetState.IsTagHotspotGroupingEnabled;
            // If Project or its TagDatasets is null, SetFromDefaults receives null instead of a
            // tag list.
            var allTags = Project?.TagDatasets != null ? await Project.TagDatasets.GetAllActive() : null;
            DatasetState.SetFromDefaults(allTags);
            DatasetState.IsQuickSearchResultsVisibleInModel = true;
            DatasetState.IsAssetHotspotGroupingEnabled = isAssetHotspotGroupingEnabled;
            DatasetState.IsTagHotspotGroupingEnabled = isTagHotspotGroupingEnabled;
            // The notifications run only after every state value is final, so each handler sees
            // the restored settings; OnDatasetReset comes last.
            AssetVisibilityChanged();
            TagAndTaskVisibilityChanged();
            LayerVisibilityChanged();
            DatasetState.OnDatasetReset();
        }

    }
}
