/*
 * Turns asset classes and surveys into visibility models for the dataset tree, and passes tree
 * changes on to the shared dataset state. A model is visible unless the state lists its identifier
 * among the disabled ones. Each visibility change hands the state a fresh cancellation token and
 * then redraws. RenewToken cancels the work of the previous change first, so only the latest
 * change's work keeps running.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetVisibilityControl
{
    /// <summary>
    /// Asset classes without an identifier are left out. When DisabledAssetClasses is null, the
    /// Contains call gives null, and "!= true" then makes every class visible. The same item listed
    /// twice makes ToDictionary throw.
    /// </summary>
    public IDictionary<AssetClassDataset, DatasetVisibilityModel<IId>> ToDatasetVisibilityModel(IList<AssetClassDataset> assetClasses) =>
        assetClasses
            .Where(x => x.AssetClassId.HasValue)
            .ToDictionary(x => x, x => new DatasetVisibilityModel<IId>(
                DatasetState.DisabledAssetClasses?.Contains(x.AssetClassId!.Value) != true, x.AssetClassId!.Value));

    public IDictionary<Survey, DatasetVisibilityModel<IId>> ToSurveyDatasetVisibilityModel(IList<Survey> surveys) =>
        surveys
            .Where(x => x.SurveyId.HasValue)
            .ToDictionary(x => x, x => new DatasetVisibilityModel<IId>(
                DatasetState.DisabledSurveys?.Contains(x.SurveyId!.Value) != true, x.SurveyId!.Value));

    /// <summary>
    /// Shows or hides a tag dataset as its tree item starts.
    /// </summary>
    private void UpdateTagDataset(TagDatasetId tagDatasetId, bool isVisible) => DatasetState.SetTagDatasetVisibility(tagDatasetId, isVisible);

    private void UpdateTaskDataset(TagDatasetId tagDatasetId, bool isVisible) => DatasetState.SetTaskDatasetVisibility(tagDatasetId, isVisible);

    private void AssetClassVisibilityChanged()
    {
        DatasetState.OnAssetClassVisibilityChanged(RenewToken());
        StateHasChanged();
    }

    private void TagDatasetVisibilityChanged()
    {
        DatasetState.OnTagDatasetVisibilityChanged(RenewToken());
        StateHasChanged();
    }

    private void TaskDatasetVisibilityChanged()
    {
        DatasetState.OnTaskDatasetVisibilityChanged(RenewToken());
        StateHasChanged();
    }

    private void SurveyVisibilityChanged()
    {
        DatasetState.OnSurveyVisibilityChanged(RenewToken());
        StateHasChanged();
    }

    /// <summary>
    /// Cancels the work started by the previous change and gives a token for the new one.
    /// </summary>
    private CancellationToken RenewToken()
    {
        // On the first call cts is still null, so both calls are skipped. The source is cancelled
        // before it is disposed, so the old token's holders see the cancellation.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        return cts.Token;
    }
}
