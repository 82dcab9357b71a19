/*
 * Declares a private icon resource name constant for this partial helper class.
 */
namespace WELSAVEL.R2S.Model.Client;
public static partial class AssetTypeIconHelper
{
    private const string DefaultAssetTypeIconResourceName = "ic_fluent_question_24_filled";
}
