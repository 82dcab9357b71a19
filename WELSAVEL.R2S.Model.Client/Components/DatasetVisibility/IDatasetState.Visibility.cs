/*
 * Shows or hides one asset class, tag dataset, task dataset or survey by its identifier. Task
 * datasets are also keyed by TagDatasetId.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial interface IDatasetState
{
    void SetAssetClassVisibility(AssetClassId assetClassId, bool isVisible);
    void SetTagDatasetVisibility(TagDatasetId tagDatasetId, bool isVisible);
    void SetTaskDatasetVisibility(TagDatasetId tagDatasetId, bool isVisible);
    void SetSurveyVisibility(SurveyId surveyId, bool isVisible);
}
