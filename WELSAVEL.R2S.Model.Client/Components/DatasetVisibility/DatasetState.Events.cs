/*
 * Raises the dataset state's change events and holds the layer and tag dataset visibility. Each
 * setter here raises its matching event right after it updates the state, so subscribers read the
 * new values. Events that may start work carry a cancellation token in CancellationTokenEventArgs.
 */
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class CancellationTokenEventArgs
{
    public CancellationTokenEventArgs(CancellationToken cancellationToken)
    {
        this.cancellationToken = cancellationToken;
    }
}

public partial class DatasetState
{
    public void OnLayerVisibilityChanged() => LayerSelectionChanged?.Invoke(this, EventArgs.Empty);

    public void OnAssetClassVisibilityChanged(CancellationToken ct) =>
        AssetClassSelectionChanged?.Invoke(this, new CancellationTokenEventArgs(ct));

    public void OnTagDatasetVisibilityChanged(CancellationToken ct) =>
        TagDatasetSelectionChanged?.Invoke(this, new CancellationTokenEventArgs(ct));

    public void OnTaskDatasetVisibilityChanged(CancellationToken ct) =>
        TaskDatasetSelectionChanged?.Invoke(this, new CancellationTokenEventArgs(ct));

    public void OnSurveyVisibilityChanged(CancellationToken ct) =>
        SurveySelectionChanged?.Invoke(this, new CancellationTokenEventArgs(ct));

    public void OnDatasetSearchChanged(DatasetStateSearchEventArgs e) => DatasetStateSearchChanged?.Invoke(this, e);

    public void OnDatasetSearchResultsChanged(CancellationToken e) =>
        DatasetSearchResultsChanged?.Invoke(this, new CancellationTokenEventArgs(e));

    public void OnAssetHotspotGroupingChanged() => AssetHotspotGroupingChanged?.Invoke(this, EventArgs.Empty);

    public void OnDatasetReset() => DatasetReset?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Hides the tag datasets that are not shown by default and shows the others.
    /// </summary>
    public void SetFromDefaults(IList<TagDatasetName> tagAndTaskInfo)
    {
        // Only datasets that have an id and are not shown by default get hidden; entries without
        // an id are ignored.
        var hidden = tagAndTaskInfo
            .Where(x => x.TagDatasetId is not null && !x.IsShownByDefault)
            .Select(x => x.TagDatasetId!.Value);

        DefaultDisabledTagDatasets = new HashSet<TagDatasetId>(hidden);
        // This is a separate copy, so later changes to DisabledTagDatasets leave the defaults
        // intact.
        DisabledTagDatasets = new HashSet<TagDatasetId>(DefaultDisabledTagDatasets);

        // Raised with CancellationToken.None, so handlers get a token that is never cancelled.
        OnTagDatasetVisibilityChanged(CancellationToken.None);
    }

    public void ToggleSearchResultsVisibility(bool visible, CancellationToken ct)
    {
        IsQuickSearchResultsVisibleInModel = visible;
        SearchResultsVisibilityChanged?.Invoke(this, new CancellationTokenEventArgs(ct));
    }

    public void SetLayerVisibility(Layer layer, bool visibility)
    {
        // The list is created on first use, and a layer appears in it only once it has been set.
        LayerVisibility ??= new List<DatasetVisibilityModel<Layer>>();

        // Layers are matched with Equals, so there is one entry per equal layer and setting it
        // again updates that entry.
        var model = LayerVisibility.FirstOrDefault(x => Equals(x.Identifier, layer));
        if (model is null)
        {
            model = new DatasetVisibilityModel<Layer> { Identifier = layer };
            LayerVisibility.Add(model);
        }

        model.IsVisible = visibility;
        OnLayerVisibilityChanged();
    }

    /// <summary>
    /// A layer without a setting of its own is visible.
    /// </summary>
    public bool GetLayerVisibility(Layer layer) =>
        LayerVisibility?.FirstOrDefault(x => Equals(x.Identifier, layer))?.IsVisible ?? true;
}
