namespace WELSAVEL.R2S.Model.Client.Components.Chips;

public partial class AssetChip
{
    /// <summary>
    /// The chip's classes read the asset and the current asset from their fields.
    /// </summary>
    protected override void OnParametersSet()
    {
        asset = Asset;
        // currentAsset is kept only when it is the same asset as this chip; the current class
        // depends on it.
        currentAsset = CurrentAsset != null && CurrentAsset.AssetId == Asset?.AssetId ? CurrentAsset : null;
    }
}
