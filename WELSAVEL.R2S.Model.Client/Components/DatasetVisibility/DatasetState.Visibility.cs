/*
 * Shows or hides single asset classes, tag datasets, task datasets and surveys by editing their
 * sets of disabled ids.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetState
{
    public void SetAssetClassVisibility(AssetClassId assetClassId, bool isVisible) =>
        DisabledAssetClasses = SetEnabled(DisabledAssetClasses, assetClassId, isVisible);

    public void SetTagDatasetVisibility(TagDatasetId tagDatasetId, bool isVisible) =>
        DisabledTagDatasets = SetEnabled(DisabledTagDatasets, tagDatasetId, isVisible);

    public void SetTaskDatasetVisibility(TagDatasetId tagDatasetId, bool isVisible) =>
        DisabledTaskDatasets = SetEnabled(DisabledTaskDatasets, tagDatasetId, isVisible);

    public void SetSurveyVisibility(SurveyId surveyId, bool isVisible) =>
        DisabledSurveys = SetEnabled(DisabledSurveys, surveyId, isVisible);

    /// <summary>
    /// A visible item is taken out of the set of disabled ones, a hidden one is put in.
    /// </summary>
    private static ISet<T> SetEnabled<T>(ISet<T>? disabled, T id, bool isVisible)
    {
        // A null set is replaced by a new one, and the set is returned so the caller stores it
        // back.
        disabled ??= new HashSet<T>();
        if (isVisible)
        {
            // Remove and Add on a set ignore missing and duplicate ids, so repeating a call
            // changes nothing.
            disabled.Remove(id);
        }
        else
        {
            disabled.Add(id);
        }

        return disabled;
    }
}
