using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class LocationDisplay
{
    /// <summary>
    /// The distance of the asset from the source position; assets without a position come last.
    /// </summary>
    private double DistanceFromSource(TaggedAsset asset) =>
        asset.Position is { } position && SourcePosition is { } source ? Vector3D.Distance(position, source) : double.MaxValue;

    /// <summary>
    /// Sorts the tagged assets, when they change, into those the tag is positioned on (plans, and spheres grouped by survey
    /// date) and those it is labelled on.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Sorting runs again only when a new list instance arrives. Items added to or removed from
        // the same list in place leave the groups as they were.
        if (ReferenceEquals(previousAssets, TaggedAssets))
        {
            return;
        }

        previousAssets = TaggedAssets;
        // Assets of any type other than Position or Hotspot fall into none of the lists.
        var positioned = TaggedAssets.Where(asset => asset.TaggedAssetType == TaggedAssetType.Position).ToList();
        PositionedPlanAssets = positioned.Where(asset => !asset.IsSpherical).ToList();
        // Newest survey date first. Spherical assets that share a date form one group.
        SphericalPositionedAssetGroups = positioned.Where(asset => asset.IsSpherical).GroupBy(asset => asset.SurveyDate).OrderByDescending(group => group.Key).ToList();
        LabelledAssets = TaggedAssets.Where(asset => asset.TaggedAssetType == TaggedAssetType.Hotspot).ToList();
    }
}
