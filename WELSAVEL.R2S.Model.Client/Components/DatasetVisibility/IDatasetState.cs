/*
 * Contract for the shared record of which layers, asset classes, surveys, tag datasets and task
 * datasets are disabled, along with tag filter settings and hotspot grouping flags. Changes are
 * announced through events, several carrying a CancellationToken in CancellationTokenEventArgs,
 * and the On... methods take the same token or DatasetStateSearchEventArgs as the matching event.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial interface IDatasetState
{
    event EventHandler? DatasetReset;
    event EventHandler? LayerSelectionChanged;
    event EventHandler? AssetHotspotGroupingChanged;
    event EventHandler<CancellationTokenEventArgs>? SearchResultsVisibilityChanged;
    event EventHandler<CancellationTokenEventArgs>? AssetClassSelectionChanged;
    event EventHandler<CancellationTokenEventArgs>? SurveySelectionChanged;
    event EventHandler<CancellationTokenEventArgs>? TagDatasetSelectionChanged;
    event EventHandler<CancellationTokenEventArgs>? TaskDatasetSelectionChanged;
    event EventHandler<DatasetStateSearchEventArgs>? DatasetStateSearchChanged;
    event EventHandler<CancellationTokenEventArgs>? DatasetSearchResultsChanged;
    IList<DatasetVisibilityModel<Layer>> LayerVisibility { get; set; }
    ISet<AssetClassId> DisabledAssetClasses { get; set; }
    ISet<TagDatasetId> DisabledTagDatasets { get; set; }
    /// <summary>
    /// Task datasets are keyed by TagDatasetId, the same id type used for tag datasets.
    /// </summary>
    ISet<TagDatasetId> DisabledTaskDatasets { get; set; }
    ISet<TagDatasetId> DefaultDisabledTagDatasets { get; set; }
    ISet<TagDatasetId> DefaultDisabledTaskDatasets { get; set; }
    ISet<SurveyId> DisabledSurveys { get; set; }
    bool IsQuickSearchResultsVisibleInModel { get; set; }
    bool IsAssetHotspotsVisibleInModel { get; set; }
    /**
         * Override prop modified when release versions are switched in HotspotEngine.
         */
    bool IsAssetHotspotsVisibleOverride { get; set; }
    TagFilterParameters TagFilterParameters { get; set; }
    /// <summary>
    /// Position and radius are both nullable, so a tag filter may lack either one.
    /// </summary>
    Vector3D? TagFilterPosition { get; set; }
    double? TagFilterPositionRadius { get; set; }
    ISet<TagId> TagIdWhiteList { get; set; }

    bool IsAssetHotspotGroupingEnabled { get; set; }
    bool IsTagHotspotGroupingEnabled { get; set;  }
    void OnLayerVisibilityChanged();
    void OnAssetClassVisibilityChanged(CancellationToken ct);
    void OnTagDatasetVisibilityChanged(CancellationToken ct);
    void OnTaskDatasetVisibilityChanged(CancellationToken ct);
    void OnSurveyVisibilityChanged(CancellationToken ct);
    void OnDatasetSearchChanged(DatasetStateSearchEventArgs e);
    /// <summary>
    /// Parameter e is a CancellationToken, the same kind DatasetSearchResultsChanged carries.
    /// </summary>
    void OnDatasetSearchResultsChanged(CancellationToken e);
    void OnAssetHotspotGroupingChanged();
    /// <summary>
    /// One list of TagDatasetName covers both tag and task datasets.
    /// </summary>
    void SetFromDefaults(IList<TagDatasetName> tagAndTaskInfo);
    void OnDatasetReset();
    void ToggleSearchResultsVisibility(bool visible, CancellationToken ct);
    /// <summary>
    /// Visibility per Layer is set and read here, beside the LayerVisibility list.
    /// </summary>
    void SetLayerVisibility(Layer layer, bool visibility);
    bool GetLayerVisibility(Layer layer);
}
