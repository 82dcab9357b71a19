namespace WELSAVEL.R2S.Model.Client;
public static class AssetTypeIconHelper
{
    private const string DefaultAssetTypeIconResourceName = "ic_fluent_question_24_filled";
}
