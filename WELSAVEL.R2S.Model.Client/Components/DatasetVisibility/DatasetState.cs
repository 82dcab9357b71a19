/*
 * Holds the dataset visibility state: sets of switched-off asset classes, tag datasets, task
 * datasets and surveys, the default tag and task sets, hotspot grouping and visibility flags, and
 * tag filter settings. Each property reads or writes its backing field directly, with no
 * validation or notification. The declared events give listeners a way to react to selection,
 * search, visibility, reset, layer and grouping changes. CancellationTokenEventArgs carries a
 * token to handlers of most of these events.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class CancellationTokenEventArgs : EventArgs
{
    /// <summary>
    /// Being readonly, the token cannot change after the args object is built, and handlers read it
    /// through Token.
    /// </summary>
    readonly CancellationToken cancellationToken;

    public CancellationToken Token => cancellationToken;
}

public partial class DatasetState : IDatasetState
{
    #region Private fields

    /// <summary>
    /// Only the layer list has a field initializer, so the sets below start null until something
    /// assigns them.
    /// </summary>
    IList<DatasetVisibilityModel<Layer>> layerVisibility = new List<DatasetVisibilityModel<Layer>>();

    /// <summary>
    /// Each is a set, so adding an id that is already present has no effect.
    /// </summary>
    ISet<AssetClassId> disabledAssetClasses;
    ISet<TagDatasetId> disabledTagDatasets;
    /// <summary>
    /// Task datasets use the same TagDatasetId type as tag datasets, so only the field that holds
    /// an id tells the two apart.
    /// </summary>
    ISet<TagDatasetId> disabledTaskDatasets;

    /// <summary>
    /// The default sets are separate fields from the current disabled sets, and the properties
    /// expose each pair independently.
    /// </summary>
    ISet<TagDatasetId> defaultDisabledTagDatasets;
    ISet<TagDatasetId> defaultDisabledTaskDatasets;

    ISet<SurveyId> disabledSurveys;

    /// <summary>
    /// Asset hotspot grouping starts off, while tag hotspot grouping starts on.
    /// </summary>
    bool isAssetHotspotGroupingEnabled = false;
    bool isTagHotspotGroupingEnabled = true;
    
    bool isQuickSearchResultsVisibleInModel = true;
    bool isAssetHotspotsVisibleInModel = true;
    /// <summary>
    /// The override starts false, whereas both model visibility flags start true.
    /// </summary>
    bool isAssetHotspotsVisibleOverride = false;
    TagFilterParameters tagFilterParameters;

    ISet<TagId> tagIdWhiteList;
    /// <summary>
    /// Position and radius are nullable, so null stands for no value given.
    /// </summary>
    Vector3D? tagFilterPosition;
    double? tagFilterPositionRadius;

    #endregion


    /// <summary>
    /// Most events pass a CancellationTokenEventArgs, DatasetStateSearchChanged has its own args
    /// type, and the last three carry plain EventArgs.
    /// </summary>
    public event EventHandler<CancellationTokenEventArgs> DatasetSearchResultsChanged;
    public event EventHandler<CancellationTokenEventArgs> AssetClassSelectionChanged;
    public event EventHandler<CancellationTokenEventArgs> TagDatasetSelectionChanged;
    public event EventHandler<CancellationTokenEventArgs> TaskDatasetSelectionChanged;
    public event EventHandler<CancellationTokenEventArgs> SurveySelectionChanged;
    public event EventHandler<DatasetStateSearchEventArgs> DatasetStateSearchChanged;
    public event EventHandler<CancellationTokenEventArgs> SearchResultsVisibilityChanged;

    public event EventHandler DatasetReset;
    public event EventHandler LayerSelectionChanged;
    public event EventHandler AssetHotspotGroupingChanged;

    #region Public properties

    /// <summary>
    /// The setters store the caller's reference, so the caller and this object share the same list
    /// or set afterwards.
    /// </summary>
    public IList<DatasetVisibilityModel<Layer>> LayerVisibility { get => layerVisibility; set => layerVisibility = value; }

    public ISet<AssetClassId> DisabledAssetClasses { get => disabledAssetClasses; set => disabledAssetClasses = value; }
    public ISet<TagDatasetId> DisabledTagDatasets { get => disabledTagDatasets; set => disabledTagDatasets = value; }
    public ISet<TagDatasetId> DisabledTaskDatasets { get => disabledTaskDatasets; set => disabledTaskDatasets = value; }

    public ISet<TagDatasetId> DefaultDisabledTagDatasets { get => defaultDisabledTagDatasets; set => defaultDisabledTagDatasets = value; }
    public ISet<TagDatasetId> DefaultDisabledTaskDatasets { get => defaultDisabledTaskDatasets; set => defaultDisabledTaskDatasets = value; }

    public ISet<SurveyId> DisabledSurveys { get => disabledSurveys; set => disabledSurveys = value; }

    public bool IsAssetHotspotGroupingEnabled { get => isAssetHotspotGroupingEnabled; set => isAssetHotspotGroupingEnabled = value; }
    public bool IsTagHotspotGroupingEnabled { get => isTagHotspotGroupingEnabled; set => isTagHotspotGroupingEnabled = value; }
    public bool IsQuickSearchResultsVisibleInModel { get => isQuickSearchResultsVisibleInModel; set => isQuickSearchResultsVisibleInModel = value; }
    public bool IsAssetHotspotsVisibleInModel { get => isAssetHotspotsVisibleInModel; set => isAssetHotspotsVisibleInModel = value; }
    public bool IsAssetHotspotsVisibleOverride { get => isAssetHotspotsVisibleOverride; set => isAssetHotspotsVisibleOverride = value; }

    public TagFilterParameters TagFilterParameters { get => tagFilterParameters; set => tagFilterParameters = value; }
    public ISet<TagId> TagIdWhiteList { get => tagIdWhiteList; set => tagIdWhiteList = value; }
    public Vector3D? TagFilterPosition { get => tagFilterPosition; set => tagFilterPosition = value; }
    public double? TagFilterPositionRadius { get => tagFilterPositionRadius; set => tagFilterPositionRadius = value; }

    #endregion
}
